public static partial class Constants
{
	public enum MenuState {
		kMenuMainMenu,
		kMenuGameOver,
		kMenuLevelCompleted,
		kMenuPause
	};
	
	/// <summary>
	/// Each value is numbered from zero in declaration order, so kColorGreen is 0 and kColorPurple
	/// is 6.
	/// </summary>
	public enum DinoColor {
		kColorGreen,
		kColorYellow,
		kColorBrown,
		kColorRed,
		kColorBlue,
		kColorGray,
		kColorPurple
	}
}
