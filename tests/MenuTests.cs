/*
 * Menu tests: each one starts the program, clicks through the upgrades, kills, adventures and
 * battle screens, and checks the labels and the saved values on Controller. Passing true to
 * Program.Start plays on the device, where rewarded videos and interstitials are shown and
 * printed. Two tests skip the start and work on Controller's stored values directly.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void UpgradesCostTheirPriceOrShowThePopup() {
		Program.Start(false);
		// With no coins the first upgrade doesn't go through, and the popup says why.
		Do("click UpgradesClicked", "click StrengthUpgradeClicked");
		Assert.Equal("1", Label("StrengthLevel"));
		Assert.Equal("100", Label("StrengthPrice"));
		Assert.Equal("Not enough coins", Label("PopupText"));
		Do("click UpgradesPopupClicked");
		Assert.Null(Label("PopupText"));

		Controller.UpdateCurrency(250);
		// Strength takes 100 of the 250 and speed another 100, so stamina can't be bought with the
		// 50 left and brings up the popup.
		Do("click StrengthUpgradeClicked", "click SpeedUpgradeClicked", "click StaminaUpgradeClicked");
		Assert.Equal("2", Label("StrengthLevel"));
		Assert.Equal("200", Label("StrengthPrice"));
		Assert.Equal("2", Label("SpeedLevel"));
		Assert.Equal("1", Label("StaminaLevel"));
		Assert.Equal("50", Label("UpgradesCurrency"));
		Assert.Equal("50", Label("Currency"));
		Assert.NotNull(Label("PopupText"));
		// A single strength upgrade sets the strength to 26.
		Assert.Equal(26, Controller.GetStrength());
	}

	[Fact]
	public void UpgradesStopAtLevelTen() {
		Program.Start(false);
		Controller.UpdateCurrency(60000);
		Do("click UpgradesClicked");
		for (int i = 0; i < 12; i++) {
			Do("click StaminaUpgradeClicked");
		}
		Assert.Equal("10", Label("StaminaLevel"));
		// Each price doubles, from 100 at level 1 to 51200 at level 10, so the nine purchases cost
		// 100 + 200 + … + 25600 = 51100. The last two clicks buy nothing.
		Assert.Equal("51200", Label("StaminaPrice"));
		Assert.Equal(60000 - 51100, Controller.GetCurrency());
		// The total counts coins earned, so spending leaves it at 60000.
		Assert.Equal(60000, Controller.GetTotalCurrency());
		// Each stamina level adds 120 seconds to the base 140.
		Assert.Equal(140 + 9 * 120, Controller.GetGameTime());
	}

	[Fact]
	public void KillsShowUnderTheirEnemyNumbers() {
		Program.Start(false);
		// Number 4 shows as bear kills and number 9 as T-Rex kills; the total adds them up.
		Controller.UpdateKills(4, 3);
		Controller.UpdateKills(9, 1);
		Do("click KillsClicked");
		Assert.Equal("3", Label("BearKills"));
		Assert.Equal("1", Label("TrexKills"));
		Assert.Equal("0", Label("HouseWiveKills"));
		Assert.Equal("4", Label("TotalKills"));
		Do("click KillsBackClicked");
		Assert.Null(Label("TotalKills"));
	}

	[Fact]
	public void OnlyUnlockedAdventuresOpen() {
		Program.Start(false);
		Do("click AdventuresClicked");
		Assert.Equal("1: 0 stars", Label("AdventureLabel1"));
		Assert.Equal("2: locked", Label("AdventureLabel2"));
		// A locked adventure's button leaves the menu scene loaded.
		Do("click LevelButtonClicked AdventureBtn2");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Do("click LevelButtonClicked AdventureBtn1");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal("Adventure 1", Label("AdventureTitle"));
		Assert.Equal("Sheriff Slam", Label("AdventureHeading"));
		Assert.Equal("Kill 2 Sherifs", Label("AdventureDescription"));
	}

	[Fact]
	public void TwoDigitAdventureButtonsOpenTheirAdventure() {
		Program.Start(false);
		Controller.UnlockAdventure(12);
		Do("click AdventuresClicked", "click LevelButtonClicked AdventureBtn12");
		Assert.Equal("Adventure 12", Label("AdventureTitle"));
		Assert.Equal("Total Dominance", Label("AdventureHeading"));
		// One digit padded to two with an underscore, after a new start.
		Program.Start(false);
		Controller.UnlockAdventure(3);
		Do("click AdventuresClicked");
		// The renamed button tests the padded form of a one-digit name.
		Find<UIButton>("AdventureBtn3").name = "AdventureBtn_3";
		Do("click LevelButtonClicked AdventureBtn_3");
		Assert.Equal("Adventure 3", Label("AdventureTitle"));
	}

	[Fact]
	public void AdventureSlotsHoldLockedUnratedAndStars() {
		Assert.True(Controller.IsAdventureUnlocked(1));
		Assert.False(Controller.IsAdventureUnlocked(2));
		Controller.UnlockAdventure(2);
		Assert.True(Controller.IsAdventureUnlocked(2));
		// -1 marks an adventure that is unlocked but not yet rated. Unlocking it again keeps the
		// stars it has.
		Assert.Equal(-1, Controller.GetLevelStars(2));
		Controller.SetAventureStars(2, 3);
		Controller.UnlockAdventure(2);
		Assert.Equal(3, Controller.GetLevelStars(2));
		Assert.False(Controller.IsAdventureUnlocked(3));
	}

	[Fact]
	public void BattleOneBringsThreeBearsAndNoWaves() {
		Program.Start(false);
		Do("click BattlesClicked", "click Battle1Clicked", "wait 13");
		Assert.Equal(3, Enemies.Length);
		Assert.All(Enemies, enemy => Assert.Equal(Constants.EnemyType.kEnemyBear, enemy.Type));
		// Thirteen seconds pass with still only three bears, so no further waves come.
		Assert.Equal(1, Printed("sound: BattleStartSound"));
	}

	[Fact]
	public void RewardedVideosPayInStepsOnTheDevice() {
		Program.Start(true);
		Do("wait 1", "click ShowRewardedVideo", "wait 1", "click ShowRewardedVideo", "wait 1");
		// Two rewarded videos pay the first two steps, 100 + 200.
		Assert.Equal("300", Label("Currency"));
		Assert.Equal(1, Printed("ad: interstitial shown"));
		Do("click MoreGamesClicked");
		Assert.Equal(2, Printed("ad: interstitial shown"));
	}

	[Fact]
	public void OffTheDeviceNoAdShowsAndNoRewardIsPaid() {
		Program.Start(false);
		Do("wait 1", "click ShowRewardedVideo", "click MoreGamesClicked", "wait 1");
		Assert.Equal("0", Label("Currency"));
		Assert.Equal(0, Printed("ad:"));
	}

	[Fact]
	public void RewardStepsStopAtAThousand() {
		// Each call moves on one step; from the sixth on the value stays at 1000.
		int[] steps = { 100, 200, 400, 600, 800, 1000, 1000 };
		foreach (int step in steps) {
			Controller.UpdateRewardVideoValue();
			Assert.Equal(step, Controller.GetRewardVideoValue());
		}
	}
}
