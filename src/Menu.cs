using UnityEngine;

/// <summary>
/// The main menu and the submenus that open over it: free play, adventures, battles, upgrades, kill
/// counts and the rewarded video.
/// </summary>
public class Menu : MonoBehaviour {
	public GameObject mainMenu;
	public GameObject adventuresMenu;
	public GameObject battlesMenu;
	public GameObject upgradesMenu;
	public GameObject killsMenu;
	public GameObject upgradesPopup;

	public UILabel currencyLabel;
	public UILabel upgradesCurrencyLabel;
	public UILabel strengthLevelLabel;
	public UILabel strengthPriceLabel;
	public UILabel speedLevelLabel;
	public UILabel speedPriceLabel;
	public UILabel staminaLevelLabel;
	public UILabel staminaPriceLabel;

	/// <summary>
	/// Entry i shows the kills saved under number i + 1, GameController.GetEnemyTypeNumber's numbers.
	/// </summary>
	public UILabel[] killLabels;
	public UILabel totalKillsLabel;

	/// <summary>
	/// Entry i opens adventure i + 1; each has its label as a child.
	/// </summary>
	public UIButton[] adventureButtons;

	void Start() {
		Controller.Init();
		mainMenu.SetActive(true);
		UpdateLabels();
		if (Controller.shouldSwitchToUpgrades) {
			Controller.shouldSwitchToUpgrades = false;
			ShowUpgradesMenu(true);
		}
	}

	void UpdateLabels() {
		currencyLabel.text = Controller.GetCurrency().ToString();
		upgradesCurrencyLabel.text = currencyLabel.text;
		strengthLevelLabel.text = Controller.GetStrengthPoints().ToString();
		strengthPriceLabel.text = Controller.GetStrengthUpgradePrice().ToString();
		speedLevelLabel.text = Controller.GetSpeedPoints().ToString();
		speedPriceLabel.text = Controller.GetSpeedUpgradePrice().ToString();
		staminaLevelLabel.text = Controller.GetStaminaPoints().ToString();
		staminaPriceLabel.text = Controller.GetStaminaUpgradePrice().ToString();
	}

	public void StartWildPlay() {
		Controller.SetGameType(Constants.GameType.kGameTypeNormal);
		Application.LoadLevel("GameScene");
	}

	public void ShowAdventuresMenu() {
		adventuresMenu.SetActive(true);
		for (int i = 0; i < adventureButtons.Length; i++) {
			int level = i + 1;
			bool isUnlocked = Controller.IsAdventureUnlocked(level);
			adventureButtons[i].isEnabled = isUnlocked;
			// An adventure unlocked but not yet completed holds -1.
			int stars = Mathf.Max(Controller.GetLevelStars(level), 0);
			adventureButtons[i].GetComponentInChildren<UILabel>().text = isUnlocked ? level + ": " + stars + " stars" : level + ": locked";
		}
	}

	public void HideAdventuresMenu() {
		adventuresMenu.SetActive(false);
	}

	public void LoadAdventure(int number) {
		Controller.adventureNumber = number;
		Controller.SetGameType(Constants.GameType.kGameTypeAdventures);
		Application.LoadLevel("GameScene");
	}

	public void ShowBattlesMenu() {
		battlesMenu.SetActive(true);
	}

	public void HideBattlesMenu() {
		battlesMenu.SetActive(false);
	}

	public void StartBattle(Constants.EnemyType type) {
		Controller.SetGameType(Constants.GameType.kGameTypeBattles);
		Controller.SetBattleType(type);
		Application.LoadLevel("GameScene");
	}

	/// <summary>
	/// fromGame is true when the game's Upgrades button opened the menu: it opens straight on
	/// upgrades, without the main menu behind.
	/// </summary>
	public void ShowUpgradesMenu(bool fromGame) {
		if (fromGame) {
			mainMenu.SetActive(false);
		}
		upgradesMenu.SetActive(true);
		UpdateLabels();
	}

	public void HideUpgradesMenu() {
		upgradesMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	public void UpgradeStength() {
		if (PayForUpgrade(Controller.GetStrengthPoints(), Controller.GetStrengthUpgradePrice())) {
			Controller.UpdateStrength();
			UpdateLabels();
		}
	}

	public void UpgradeSpeed() {
		if (PayForUpgrade(Controller.GetSpeedPoints(), Controller.GetSpeedUpgradePrice())) {
			Controller.UpdateSpeed();
			UpdateLabels();
		}
	}

	public void UpgradeStamina() {
		if (PayForUpgrade(Controller.GetStaminaPoints(), Controller.GetStaminaUpgradePrice())) {
			Controller.UpdateStamina();
			UpdateLabels();
		}
	}

	/// <summary>
	/// Level 10 is the last. The price is read before the upgrade doubles it; short of coins the
	/// popup shows instead.
	/// </summary>
	bool PayForUpgrade(int level, int price) {
		if (level >= 10) {
			return false;
		}
		if (Controller.GetCurrency() < price) {
			upgradesPopup.SetActive(true);
			return false;
		}
		Controller.UpdateCurrency(-price);
		return true;
	}

	public void HideUpgradesPopup() {
		upgradesPopup.SetActive(false);
	}

	public void ShowKillsMenu() {
		killsMenu.SetActive(true);
		for (int i = 0; i < killLabels.Length; i++) {
			killLabels[i].text = Controller.GetKills(i + 1).ToString();
		}
		totalKillsLabel.text = Controller.GetTotalKills().ToString();
	}

	public void HideKillsMenu() {
		killsMenu.SetActive(false);
	}

	public void ShowRewardedVideo() {
		AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
		AdManager.ShowRewardedVideo();
	}

	void RewardedVideoComplete() {
		Controller.UpdateCurrency(Controller.GetRewardVideoValue());
		Controller.UpdateRewardVideoValue();
		UpdateLabels();
	}
}
