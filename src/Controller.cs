/*
 * Keeps saved progress as integers in KTPlayerPrefs under fixed keys, and session choices such as
 * game type, battle type and adventure number in static fields. Init does its work once, guarded
 * by isInitialized. It sets the ad flags per platform, starts AdManager, and on first run seeds
 * stats, upgrade prices and the reward video value. Each stat upgrade goes through an Update
 * method, which raises the stat and doubles its price. The point level shown for a stat is derived
 * from its saved value.
 */
using UnityEngine;

public static class Controller {
	/// <summary>
	/// Each saved value lives under its exact key string; changing a string leaves the value saved
	/// under the old key unread.
	/// </summary>
	private static string strengthKey = "Sqwedas";
	private static string speedKey = "Spdddasdsadas";
	private static string staminaKey = "St;sadlwpadoasp";

	private static string firstRunKey = "Frjasdksajdaskjkj";
	private static string killsKey = "Kkalsdklasdkasl";
	private static string currencyKey = "Mlksdlasksalklk";
	private static string totalCurrencyKey = "Tkasldasjdasj";

	private static string strengthUpgradePriceKey = "Spdasl;dsalksadkl";
	private static string speedUpgradePriceKey = "St;dsalksadkl";
	private static string staminaUpgradePriceKey = "Sm;dsalksadkl";

	private static string rainKey = "Rkawldsak";
	private static string playerAttackKey = "PAalsdkasldjsa";
	private static string dayTimeKey = "dKTlwadjkasjaskjd";

	private static string levelKey = "Llaskdladaslj";
	private static string combinationKey = "CKsakdlaslx;;;;";
	private static string gamePlayCountKey = "GPKaldlwl;llk";
	private static string rewardVideoKey = "RVKlasdpqwell;;l;l";

	/// <summary>
	/// Read by AdManager's interstitial listener when an ad becomes available. The listener clears
	/// it after showing one ad.
	/// </summary>
	public static bool canPlayStartingAd = true;

	public const bool isAmazon = false;
	/// <summary>
	/// When true, interstitials are not fetched and are shown only when forced.
	/// </summary>
	public static bool isProVersion = false;
	public static int adventureNumber = 0;
	public static bool shouldSwitchToUpgrades = false;
	

	/// <summary>
	/// Added to a stat on each upgrade, and also used as the step when GetPoints turns a stat into
	/// a level.
	/// </summary>
	private static int strengthIncreaseValue = 6;
	private static int speedIncreaseValue = 2;
	private static int staminaIncreaseValue = 120;
	
	private static int strengthStartingValue = 20;
	private static int speedStartingValue = 30;
	private static int staminaStartingValue = 140;
	/// <summary>
	/// Price that DoubleAmount stores when the saved price is still 0.
	/// </summary>
	private static int upgradesStartingPrice = 100;
	
	private static bool isInitialized = false;
	private static Constants.GameType gameType = Constants.GameType.kGameTypeNormal;
	private static Constants.EnemyType battleType = Constants.EnemyType.kEnemyNone;
	public static int battleEnemyCount = 3;

	/// <summary>
	/// Matches the twelve cases in GetAdventuresData.
	/// </summary>
	public static int maxAdventures = 12;

	#region init stuff
	public static int GetGamePlayCount() {
		return GetValue(gamePlayCountKey);
	}
	
	public static void UpdateGamePlayCount() {
		SetValue(gamePlayCountKey,GetGamePlayCount()+1);
	}

	/// <summary>
	/// Toggles between 0 and 1; any other stored value also wraps to 0.
	/// </summary>
	public static void UpdateCombinationValue() {
		int num = GetCombinationValue();
		num++;
		if (num > 1) {
			num = 0;
		}
		SetValue(combinationKey,num);
	}

	public static int GetCombinationValue() {
		return GetValue(combinationKey);
	}

	public static void SetGameType(Constants.GameType type) {
		Controller.gameType = type;
	}
	
	public static Constants.GameType GetGameType() {
		return gameType;
	}
	
	public static void SetBattleType(Constants.EnemyType type) {
		battleType = type;
	}
	
	public static Constants.EnemyType GetBattleType() {
		return battleType;
	}
	
	public static int GetDayTimeValue() {
		return GetValue(dayTimeKey);
	}

	/// <summary>
	/// Cycles 0, 1, 2, 3, 0.
	/// </summary>
	public static void SetDayTimeValue() {
		int num = GetDayTimeValue();
		num++;
		if (num > 3) {
			num = 0;
		}
		SetValue(dayTimeKey,num);
	}
	
	public static int GetPlayerAttackType() {
		return GetValue(playerAttackKey);
	}

	/// <summary>
	/// Stores 1 when the value is 0, and 0 for anything else.
	/// </summary>
	public static void SetPlayerAttackType() {
		int num = 0;
		if (GetValue(playerAttackKey) == 0) {
			num = 1;
		}
		SetValue(playerAttackKey,num);
	}

	public static int GetRainCount() {
		return GetValue(rainKey);
	}

	public static void SetRainCount(){
		SetValue(rainKey,GetValue(rainKey) + 1);
	}
	#endregion;

	public static int GetRewardVideoValue() {
		return GetValue (rewardVideoKey);
	}

	/// <summary>
	/// Steps 0→100→200, then adds 200 while below 1000: 400, 600, 800, 1000, where it stays.
	/// </summary>
	public static void UpdateRewardVideoValue() {
		int val = GetRewardVideoValue ();
		if (val == 0) {
			val = 100;
		} else if (val == 100) {
			val = 200;
		} else if (val < 1000) {
			val += 200;
		}
		SetValue (rewardVideoKey, val);
	}

	public static int GetStrengthUpgradePrice() {
		 return GetValue(strengthUpgradePriceKey);
	}
	
	public static int GetSpeedUpgradePrice() {
		 return GetValue(speedUpgradePriceKey);
	}
	
	public static int GetStaminaUpgradePrice() {
		 return GetValue(staminaUpgradePriceKey);
	}
	
	public static int GetStrengthPoints() {
		return GetPoints(GetStrength(),strengthIncreaseValue,strengthStartingValue);
	}
	
	public static int GetSpeedPoints(){
		return GetPoints(GetSpeed(),speedIncreaseValue,speedStartingValue);
	}
	
	public static int GetStaminaPoints(){
		return GetPoints(GetStamina(),staminaIncreaseValue,staminaStartingValue);
	}
	
	/// <summary>
	/// Raises the stat before doubling its price; both are saved at once.
	/// </summary>
	public static void UpdateStrength() {
		SetStrength(strengthIncreaseValue + GetStrength());
		UpdateStrengthUpgradePrice();
	}
	
	public static void UpdateSpeed() {
		SetSpeed(speedIncreaseValue + GetSpeed());
		UpdateSpeedUpgradePrice();
	}
	
	public static void UpdateStamina() {
		SetStamina(staminaIncreaseValue + GetStamina());
		UpdateStaminaUpgradePrice();
	}
	
	/// <summary>
	/// The key joins the prefix, its hash, the type and the type's hash. Units add to the stored
	/// count, so negative units lower it.
	/// </summary>
	public static void UpdateKills(int type, int units) {
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		SetValue(key,units + GetValue(key));
	}
	
	/// <summary>
	/// Overwrites whatever is stored, including the -1 unlock marker.
	/// </summary>
	public static void SetAventureStars(int level, int stars) {
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		SetValue(key,stars);
	}
	
	/// <summary>
	/// Stores -1 to mark unlocked with no stars. A level already unlocked, with stars or -1, keeps
	/// its value.
	/// </summary>
	public static void UnlockAdventure(int level) {
		if (!IsAdventureUnlocked(level)) {
			string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
			SetValue(key,-1);
		}
	}
	
	/// <summary>
	/// Level 1 is always unlocked; any other level is unlocked once its stored value is nonzero,
	/// either stars or -1.
	/// </summary>
	public static bool IsAdventureUnlocked(int level) {
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		int val = GetValue(key);
		if (val == 0 && level != 1)
			return false;
		else
			return true;
	}
	
	/// <summary>
	/// Returns 0 for a locked level and -1 for one unlocked but not yet starred.
	/// </summary>
	public static int GetLevelStars(int level) {
		string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
		return GetValue(key);
	}
	
	/// <summary>
	/// Negative units spend; the lifetime total grows only on gains.
	/// </summary>
	public static void UpdateCurrency(int units) {
		SetValue(currencyKey,units + GetCurrency());
		if (units > 0) {
			SetValue(totalCurrencyKey,units + GetTotalCurrency());
		}
	}

	public static int GetTotalKills() {
		int kills = 0;
		// Sums the kills saved under GameController.GetEnemyTypeNumber's numbers 1 to 9.
		for (int i = 1; i <= 9; i++) {
			kills += GetKills(i);
		}
		return kills;
	}
	
	public static int GetCurrency() {
		return GetValue(currencyKey);
	}
	
	public static int GetTotalCurrency() {
		return GetValue(totalCurrencyKey);
	}
	
	public static int GetKills(int type) {
		string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
		return GetValue(key);
	}
	
	#region Private methods
	/// <summary>
	/// Writes a marker on the first call, so only that call returns true.
	/// </summary>
	private static bool IsFirstRun() {
		string val = KTPlayerPrefs.GetString(firstRunKey);
		if (val == null || val.Equals(string.Empty)) {
			KTPlayerPrefs.SetString(firstRunKey,"asdlsdkasdsa");
			return true;
		}
		return false;
	}

	private static void UpdateStrengthUpgradePrice() {
		 DoubleAmount(strengthUpgradePriceKey,GetStrengthUpgradePrice());
	}
	
	private static void UpdateSpeedUpgradePrice() {
		 DoubleAmount(speedUpgradePriceKey,GetSpeedUpgradePrice());
	}
	
	private static void UpdateStaminaUpgradePrice() {
		 DoubleAmount(staminaUpgradePriceKey,GetStaminaUpgradePrice());
	}
	
	/// <summary>
	/// Strength starts at 20 with step 6, so 20 gives level 1 and 26 gives level 2. Results above
	/// 10 are capped at 10.
	/// </summary>
	private static int GetPoints(int currentValue,int increaseValue,int startingValue) {
		int points = ((currentValue - startingValue)/increaseValue) + 1;
		if (points > 10)
			points = 10;
		return points;
	}
	
	/// <summary>
	/// Prices run 0→100, then double: 200, 400, and so on.
	/// </summary>
	private static void DoubleAmount(string key,int val) {
		if (val == 0) {
			SetValue(key,upgradesStartingPrice);
		}
		else {
			SetValue(key,val*2);
		}
	}

	private static void SetStrength(int units) {
		SetValue(strengthKey,units);
	}
	
	private static void SetSpeed(int units) {
		SetValue(speedKey,units);
	}
	
	private static void SetStamina(int units) {
		SetValue(staminaKey,units);
	}

	private static void SetValue(string key, int val) {
		KTPlayerPrefs.SetInt(key, val);
	}

	private static int GetValue(string key) {
		return  KTPlayerPrefs.GetInt (key); 
	}
	#endregion

	public static void Init() {
		if (!isInitialized) {
			isInitialized = true;
			if (Application.platform == RuntimePlatform.Android) {
				isProVersion = false;
				canPlayStartingAd = true;
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer ) {
					isProVersion = false;
					canPlayStartingAd = false;
					// The launch count is read before it is raised. Launches with counts 0, 1 and
					// 2 play no starting ad; from the fourth launch the count is 3 or more and the
					// ad is allowed.
					int showAds = PlayerPrefs.GetInt("ShowStartingAd",0);
					if (showAds >= 3) {
						canPlayStartingAd = true;
					}
					showAds++;
					PlayerPrefs.SetInt("ShowStartingAd",showAds);
					PlayerPrefs.Save();
				}

			// Runs after the flags are set, because its interstitial fetch checks isProVersion.
			AdManager.Init();
			// The Update*UpgradePrice calls turn the empty prices into 100, and
			// UpdateRewardVideoValue sets 100.
			if (IsFirstRun()) {
				UpdateRewardVideoValue();
				SetStrength(strengthStartingValue);
				SetSpeed(speedStartingValue);
				SetStamina(staminaStartingValue);
				UpdateSpeedUpgradePrice();
				UpdateStrengthUpgradePrice();
				UpdateStaminaUpgradePrice();
			}
		}
	}
	
	/// <summary>
	/// The game time is the stamina value: 140 at start, plus 120 per upgrade.
	/// </summary>
	public static int GetGameTime() {
		return GetStamina();
	}
	
	public static int GetStrength() {
		return GetValue(strengthKey);
	}
	
	public static int GetSpeed() {
		return GetValue(speedKey);
	}
	
	public static int GetStamina() {
		return GetValue(staminaKey);
	}

	/// <summary>
	/// Builds the goal for adventureNumber with one-element kill and target arrays. extraCount
	/// stays 0 in every case. Numbers outside 1 to 12 give empty text, a kill count of 0 and
	/// kEnemyNone.
	/// </summary>
	public static Constants.AdventuresData GetAdventuresData() {
		string heading = string.Empty;
		string description = string.Empty;
		int[] killCount = new int[1];
		int bonusValue = 0;
		int extraCount = 0;
		Constants.EnemyType[] targetType = new Constants.EnemyType[] {Constants.EnemyType.kEnemyNone};
		Constants.ExtraType extraType = Constants.ExtraType.kExtraNone;
		
		switch (adventureNumber) {
		case 1:
			heading = "Sheriff Slam";
			description = "Kill 2 Sherifs";
			killCount[0] = 2;
			bonusValue = 200;
			targetType[0] = Constants.EnemyType.kEnemySherif;
			break;
		case 2:
			heading = "Punk Hunt";
			description = "Kill 2 Punks";
			killCount[0] = 2;
			bonusValue = 400;
			targetType[0] = Constants.EnemyType.kEnemyPunk;
			break;
		case 3:
			heading = "Wolf Hunter";
			description = "Kill 1 Wolf";
			killCount[0] = 1;
			bonusValue = 400;
			targetType[0] = Constants.EnemyType.kEnemyWolf;
			break;
		case 4:
			heading = "Find your Mate";
			description = "Find a Trex";
			killCount[0] = 1;
			bonusValue = 400;
			targetType[0] = Constants.EnemyType.kEnemyTrex;
			extraType = Constants.ExtraType.kExtraTrexMate;
			break;
		case 5:
			heading = "Raptor";
			description = "Kill 1 Raptor";
			killCount[0] = 1;
			bonusValue = 600;
			targetType[0] = Constants.EnemyType.kEnemyRaptor;
			break;
		case 6:
			heading = "Triceratops";
			description = "Kill 1 Triceratops";
			killCount[0] = 1;
			bonusValue = 800;
			targetType[0] = Constants.EnemyType.kEnemyTriceratops;
			break;
		case 7:
			heading = "Carnotaurus";
			description = "Kill 1 Carnotaurus";
			killCount[0] = 1;
			bonusValue = 800;
			targetType[0] = Constants.EnemyType.kEnemyCarnotaurus;
			break;
		case 8:
			heading = "Bear Hunter";
			description = "Kill 2 Bears";
			killCount[0] = 2;
			bonusValue = 800;
			targetType[0] = Constants.EnemyType.kEnemyBear;
			break;
		case 9:
			heading = "Trex Takedown";
			description = "Kill 1 Trex";
			killCount[0] = 1;
			bonusValue = 800;
			targetType[0] = Constants.EnemyType.kEnemyTrex;
			break;
		case 10:
			heading = "Triceratops Takedown";
			description = "Kill 2 Triceratops";
			killCount[0] = 2;
			bonusValue = 0;
			targetType[0] = Constants.EnemyType.kEnemyTriceratops;
			break;
		case 11:
			heading = "Dominance";
			description = "Kill 2 Raptors";
			killCount[0] = 2;
			bonusValue = 0;
			targetType[0] = Constants.EnemyType.kEnemyRaptor;
			break;
		case 12:
			heading = "Total Dominance";
			description = "Kill 2 Trex";
			killCount[0] = 2;
			bonusValue = 0;
			targetType[0] = Constants.EnemyType.kEnemyTrex;
			break;
		}
		
		return new Constants.AdventuresData(heading,description,killCount,bonusValue,targetType,extraType,extraCount);
	}
}
