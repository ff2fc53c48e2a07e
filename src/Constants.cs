 /*
  * Holds the game's shared enums and the AdventuresData value type. The enums cover game states
  * and modes, player and enemy states, extras, camera states, enemy kinds and adventures panel
  * modes. AdventuresData carries one adventure's goal as built by Controller.GetAdventuresData and
  * is read through accessor methods.
  */
 using UnityEngine;

public static partial class Constants {
	public enum GameState {
		kGameStateNotStarted = 0,
		kGameStateStarted,
		kGameStatePaused,
		kGameStateEnded
	}

	public enum GameType {
		kGameTypeNormal = 0,
		kGameTypeAdventures,
		kGameTypeBattles
	}

	public enum PlayerState: int {
		kPlayerIdle = 0,
		kPlayerWalking,
		kPlayerRunning,
		kPlayerJumpingUp,
		kPlayerJumpingDown,
		kPlayerAttacking,
		kPlayerTakingDamage,
		kPlayerDead
	}
	
	public enum EnemyState: int {
		kEnemyFree = 0,
		kEnemyIdle,
		kEnemyRunning,
		kEnemyDead,
		kEnemyChangingDirection,
		kEnemyAttacking
	}
	
	public enum ExtraType {
		kExtraNone = 0,
		kExtraTrexMate
	}
	
	public enum CameraState {
		kCameraStarting = 0,
		kCameraBack,
		kCameraTop,
		kCameraRotating
	}
	
	/// <summary>
	/// Kill counts are saved under GameController.GetEnemyTypeNumber's numbers 1 to 9, which
	/// Controller.GetTotalKills sums, not under these values.
	/// </summary>
	public enum EnemyType: int {
		kEnemyNone = 0,
		kEnemyTriceratops,
		kEnemyRaptor,
		kEnemyHouseWive,
		kEnemyPunk,
		kEnemySherif,
		kEnemyCarnotaurus,
		kEnemyBear,
		kEnemyWolf,
		kEnemyTrex
	}

	/// <summary>
	/// AdventuresPanel.Init uses this: Start hides the stars and the home and restart buttons, and
	/// Failed hides the play button.
	/// </summary>
	public enum AdventuresPanelType {
		kAdventuresPanelStart = 0,
		kAdventuresPanelFailed,
		kAdventuresPanelCompleted
	}

	/// <summary>
	/// Has no setters, so values are fixed by the constructor. The arrays held are the ones passed
	/// in, so later changes to them show through KillCount and TargetType.
	/// </summary>
	public struct AdventuresData {
		private string heading;
		private string description;
		private EnemyType[] targetType;
		private int[] killCount;
		private int bonusValue;
		private ExtraType extraType;
		private int extraCount;

		public AdventuresData(string heading, string description,int[] killCount, int bonusValue, EnemyType[] targetType, ExtraType extraType, int extraCount) {
			this.heading = heading;
			this.description = description;
			this.killCount = killCount;
			this.bonusValue = bonusValue;
			this.targetType = targetType;
			this.extraType = extraType;
			this.extraCount = extraCount;
		}

		public string Heading() {
			return heading;
		}

		public string Description() {
			return description;
		}

		public int[] KillCount() {
			return killCount;
		}

		public int BonusValue() {
			return bonusValue;
		}
		
		public EnemyType[] TargetType() {
			return targetType;
		}
		
		public ExtraType Extra() {
			return extraType;
		}

		public int ExtraCount() {
			return extraCount;
		}
	}
}
