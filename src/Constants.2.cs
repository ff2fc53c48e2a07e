public class Constants
{
	/// <summary>
	/// State order is relied on only by name. Free means the enemy is pooled and available, and
	/// Idle means it has been placed but not yet provoked.
	/// </summary>
	public enum EnemyState {
		kEnemyFree,
		kEnemyIdle,
		kEnemyRunning,
		kEnemyChangingDirection,
		kEnemyDead,
		kEnemyAttacking
	};
	
	public enum MenuState {
		kMenuMainMenu,
		kMenuGameOver,
		kMenuLevelCompleted,
		kMenuPause
	};
	
	public enum GameType {
		kGameTypeExtreme,
		kGameTypeSurvival,
		kGameTypeBattles,
		kGameTypeSpeed,
		kGameTypeEvolution
	};
	
	/// <summary>
	/// kEnemyNone also serves as the failure result of random type selection.
	/// </summary>
	public enum EnemyType {
		kEnemyTriceratops,
		kEnemyRaptor,
		kEnemyHouseWive,
		kEnemyPunk,
		kEnemySherif,
		kEnemyCarnotaurus,
		kEnemyBear,
		kEnemyWolf,
		kEnemyTrex,
		kEnemyNone
	};

	public enum ExtraType {
		kExtraNone,
		kExtraMonsterBeaver,
		kExtraTrexMate
	};
	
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
