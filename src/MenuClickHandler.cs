/*
 * Main menu button handlers. MoreGamesClicked forces an interstitial through AdManager, and every
 * other handler forwards to the Menu in the menu field, so that field must be set before any
 * click. The six battle buttons each start a battle against a fixed enemy type. A level button
 * takes its adventure number from its own name.
 */
using UnityEngine;

public class MenuClickHandler : MonoBehaviour {
	public Menu menu;

	void Start () {
	}
	
	/// <summary>
	/// Forced, so the ad shows even when isProVersion is set.
	/// </summary>
	public void MoreGamesClicked() {
		print("More Games Clicked");
		AdManager.ShowInterstial(true);
	}

	public void WildPlayClicked() {
		menu.StartWildPlay();
	}

	public void AdventuresClicked() {
		menu.ShowAdventuresMenu();
	}
	
	public void UpgradesClicked() {
		menu.ShowUpgradesMenu(false);
	}
	
	public void KillsClicked() {
		menu.ShowKillsMenu();
	}

	public void BattlesClicked() {
		menu.ShowBattlesMenu();
	}
	
	public void BattlesBackClicked() {
		menu.HideBattlesMenu();
	}
	
	public void KillsBackClicked() {
		menu.HideKillsMenu();
	}
	
	public void AdventuresBackClicked() {
		menu.HideAdventuresMenu();
	}
	
	public void UpgradesBackClicked() {
		menu.HideUpgradesMenu();
	}
	
	public void StrengthUpgradeClicked() {
		menu.UpgradeStength();
	}
	
	public void SpeedUpgradeClicked() {
		menu.UpgradeSpeed();
	}
	
	public void StaminaUpgradeClicked() {
		menu.UpgradeStamina();
	}

	public void LevelButtonClicked() {
		// The adventure number is read from the end of the button's name: a 14-character name
		// gives two characters, any other length gives one, and a padding underscore is dropped.
		// With names such as "AdventureBtn12" and "AdventureBtn_3", that yields 12 and 3.
		string name = UIButton.current.name;
		int num = 0;
		string subString = string.Empty;
		if (name.Length == 14) {
			subString = name.Substring(name.Length - 2, 2);
		}
		else {
			subString = name.Substring(name.Length - 1, 1);
		}
		// When parsing fails, num is 0 and LoadAdventure still runs with 0. A one-character ending
		// of "_" trims to empty and gives 0.
		int.TryParse(subString.TrimStart('_'), out num);
		menu.LoadAdventure(num);
	}
	
	/// <summary>
	/// Battle1 to Battle6 map, in order, to bear, raptor, wolf, trex, triceratops and carnotaurus.
	/// </summary>
	public void Battle1Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyBear);
	}
	
	public void Battle2Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyRaptor);
	}
	
	public void Battle3Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyWolf);
	}
	
	public void Battle4Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyTrex);
	}
	
	public void Battle5Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyTriceratops);
	}
	
	public void Battle6Clicked() {
		menu.StartBattle(Constants.EnemyType.kEnemyCarnotaurus);
	}
	
	public void UpgradesPopupClicked() {
		menu.HideUpgradesPopup();
	}

	public void ShowRewardedVideo() {
		menu.ShowRewardedVideo();
	}
}
