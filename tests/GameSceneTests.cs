/*
 * Tests that play the game scene end to end: each starts the program through Program.Start, then
 * feeds Do a script of clicks, waits, joystick and key input, and reads the outcome back through
 * labels, the enemy list, the stamina slider, the saved counters on Controller and the count of
 * printed sound and ad lines. Starting with false plays off the device, where no ad is shown.
 * StartBattle and StartAdventure are the two shared routes into a round, and KillRewards
 * recomputes what the kills so far have paid.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameSceneTests : GameTest {
	/// <summary>
	/// Enters Battle 1 straight from the main menu; later tests wait several seconds before the
	/// bears are in reach.
	/// </summary>
	static void StartBattle() {
		Program.Start(false);
		Do("click BattlesClicked", "click Battle1Clicked");
	}

	/// <summary>
	/// The adventure is unlocked first because a locked button leaves the menu open. The
	/// three-second wait lets the level load before Play is pressed.
	/// </summary>
	static void StartAdventure(int number) {
		Program.Start(false);
		Controller.UnlockAdventure(number);
		Do("click AdventuresClicked", "click LevelButtonClicked AdventureBtn" + number, "wait 3", "click AdventuresPlayClicked");
	}

	[Fact]
	public void FreePlayBringsWavesThatBiteUntilThePlayerDies() {
		Program.Start(false);
		Do("click WildPlayClicked");
		// Right after the click the wave is still up high, before it drops onto the ground.
		Assert.All(Enemies, enemy => Assert.InRange(enemy.transform.position.y, 29, 30));
		Do("wait 3");
		Assert.Null(Label("LoadingText"));
		Assert.Equal("0", Label("Currency"));
		// Three seconds of the clock alone take at most 1.1 off a full stamina bar.
		Assert.InRange(Stamina.Value, Stamina.MaxValue - 1.1f, Stamina.MaxValue);
		int firstWave = Enemies.Length;
		Assert.InRange(firstWave, 3, 5);
		Assert.All(Enemies, enemy => Assert.Equal(0, enemy.transform.position.y));

		Do("wait 10");
		Assert.True(Enemies.Length > firstWave);
		Assert.True(Stamina.Value < Stamina.MaxValue - 12, "bites drain the stamina faster than the clock");
		// Enemies that can't attack run from the player rather than biting.
		Assert.Contains(Enemies, enemy => !enemy.canAttack && enemy.GetComponent<Rigidbody>().velocity.magnitude > 1);

		// The round keeps running until the stamina is gone, and the game-over panel then offers
		// upgrades.
		Do("wait 150");
		Assert.Equal("death", Player.GetComponent<Animation>().current);
		Assert.Equal("Game Over", Label("GameOverText"));
		Assert.NotNull(Label("ExtraItemsText"));
		Assert.NotNull(Find<UIButton>("UpgradesClicked"));
	}

	[Fact]
	public void EachBiteTakesTheStrengthOffAndAKillPaysAndRefills() {
		StartBattle();
		Do("wait 8", "click AttackClicked", "click AttackClicked");
		// The bar values are sorted, so the check holds whichever bear took which bite.
		Assert.Equal(new int[] { 60, 80, 80 }, Enemies.Select(enemy => enemy.energyBar.valueCurrent).OrderBy(value => value));
		Do("wait 1", "click AttackClicked", "wait 1", "click AttackClicked", "wait 1");
		Assert.Equal(20, Enemies.Min(enemy => enemy.energyBar.valueCurrent));
		Assert.True(Stamina.Value < Stamina.MaxValue - 10);
		// This bite is the kill: the bear pays 50, its tag is cleared and stamina refills to the
		// top. Kills of number 4 are bear kills, as the kills screen shows.
		Do("click AttackClicked");
		Enemy dead = Enemies.Single(enemy => !IsAlive(enemy));
		Assert.Equal("Untagged", dead.gameObject.tag);
		Assert.Equal("50", Label("Currency"));
		Assert.Equal(Stamina.MaxValue, Stamina.Value);
		Assert.Equal(1, Controller.GetKills(4));
		// Biting the dead bear again changes neither its bar nor the coins, so a kill pays only
		// once.
		Do("wait 1", "click AttackClicked");
		Assert.Equal(0, dead.energyBar.valueCurrent);
		Assert.Equal(50, Controller.GetCurrency());
	}

	[Fact]
	public void ABattleIsWonOnTheThirdKill() {
		StartBattle();
		Do("wait 8");
		// After two kills the battle must still be running, so the third kill alone ends it.
		while (Game.CanInteract && Controller.GetKills(4) < 2) {
			Do("click AttackClicked", "wait 1");
		}
		Assert.True(Game.CanInteract);
		while (Game.CanInteract) {
			Do("click AttackClicked", "wait 1");
		}
		Assert.Equal("You Won!", Label("GameOverText"));
		Assert.Equal(1, Printed("sound: WinSound"));
		// Three bears at 50 each give the 150 shown.
		Assert.Equal("150", Label("Currency"));
		Do("click HomeClicked", "wait 1", "click KillsClicked");
		Assert.Equal("3", Label("BearKills"));
		Assert.Equal("3", Label("TotalKills"));
		Assert.Equal("150", Label("Currency"));
	}

	[Fact]
	public void ABeastThatMissesABiteChasesAgainUnbroken() {
		StartBattle();
		Do("wait 8");
		// A bear in its attack animation is the one about to bite.
		Enemy bear = Enemies.First(enemy => enemy.GetComponent<Animation>().current == "attack");
		// Out of reach but not out of sight, the next bite misses and the bear stands.
		Player.transform.position = bear.transform.position + (Player.transform.position - bear.transform.position).normalized * 8;
		while (!bear.CanProvoke()) {
			Do("wait 0.02");
		}
		// Far off, it runs after the player again, and no tick of the missed bite stops it.
		Player.transform.position = bear.transform.position + (Player.transform.position - bear.transform.position).normalized * 20;
		// 75 steps of 0.02 seconds cover one and a half seconds of the chase.
		for (int frame = 0; frame < 75; frame++) {
			Do("wait 0.02");
			Assert.False(bear.CanProvoke(), "the chase goes on");
		}
		Assert.True(Game.CanInteract);
	}

	[Fact]
	public void ABattleLeftAloneIsLost() {
		StartBattle();
		// Sixty seconds without attacking are enough for the bears to win.
		Do("wait 60");
		Assert.Equal("You Lost, Try Again", Label("GameOverText"));
		Assert.Equal(1, Printed("sound: LoseSound"));
		Assert.Equal(0, Printed("sound: WinSound"));
	}

	[Fact]
	public void KillingTwoSheriffsCompletesTheFirstAdventure() {
		StartAdventure(1);
		Hunt(Constants.EnemyType.kEnemySherif, 140);
		Assert.Equal("Adventure Complete", Label("AdventureTitle"));
		Assert.Equal("Well Done Dino", Label("AdventureDescription"));
		Assert.All(Game.adventuresPanel.stars, star => Assert.Equal("Star", star.spriteName));
		Assert.Equal(1, Printed("sound: WinSound"));
		Assert.Equal(2, Controller.GetKills(3));
		Assert.Equal(Controller.GetCurrency().ToString(), Label("Currency"));
		// Worked through: two sheriffs (number 3) earn 2 × 40 = 80 from kills, on top of the
		// adventure's 200.
		Assert.Equal(200 + KillRewards(), Controller.GetCurrency());
		Do("click HomeClicked", "wait 1", "click AdventuresClicked");
		// Completing adventure 1 unlocks adventure 2, which then shows 0 stars rather than locked.
		Assert.Equal("1: 3 stars", Label("AdventureLabel1"));
		Assert.Equal("2: 0 stars", Label("AdventureLabel2"));
	}

	/// <summary>
	/// The scene's rewards, in the order of the numbers kills are saved under.
	/// </summary>
	static int KillRewards() {
		// Index i holds the reward for enemy number i + 1, so bears (number 4) read rewards[3] =
		// 50, as the battle tests pay.
		int[] rewards = { 20, 30, 40, 50, 60, 40, 80, 100, 150 };
		int total = 0;
		for (int i = 0; i < rewards.Length; i++) {
			total += rewards[i] * Controller.GetKills(i + 1);
		}
		return total;
	}

	[Fact]
	public void AnAdventureLeftAloneFailsWithoutPlay() {
		StartAdventure(1);
		// After 150 seconds the adventure has run out of time and fails.
		Do("wait 150");
		Assert.Equal("Adventure Failed", Label("AdventureTitle"));
		Assert.Equal("Try Again Dino", Label("AdventureDescription"));
		Assert.Null(Find<UIButton>("AdventuresPlayClicked"));
		Assert.Equal(1, Printed("sound: LoseSound"));
		// A failed adventure leaves the next one locked.
		Assert.False(Controller.IsAdventureUnlocked(2));
		// Play after a failure, as the handler calls it, tries the same adventure again.
		Game.AdventuresPlayClicked();
		Do("wait 1");
		Assert.Equal("Adventure 1", Label("AdventureTitle"));
	}

	[Fact]
	public void FindingTheMateCompletesAdventureFour() {
		StartAdventure(4);
		Hunt(Constants.EnemyType.kEnemyTrex, 140);
		Assert.Equal("Adventure Complete", Label("AdventureTitle"));
		Assert.True(Controller.IsAdventureUnlocked(5));
		// Kills of number 4 and 9 name bears and the T-Rex on the kills screen; here no T-Rex kill
		// is counted, so finding the mate, not a kill, completes the adventure.
		Assert.Equal(0, Controller.GetKills(9));
		Enemy mate = Enemies.First(enemy => enemy.extra == Constants.ExtraType.kExtraTrexMate);
		// A dead mate out of sight leaves the scene, model and all.
		mate.ApplyDamage(mate.maxHealth);
		mate.Remove();
		// Unity's overloaded equality makes a destroyed GameObject compare equal to null.
		Assert.True(mate.gameObject == null);
	}

	[Fact]
	public void OnlyTheTargetsCountInAnAdventure() {
		StartAdventure(1);
		Game.UpdateData(30, Constants.EnemyType.kEnemyPunk);
		Game.UpdateData(40, Constants.EnemyType.kEnemySherif);
		Game.UpdateData(40, Constants.EnemyType.kEnemySherif, Constants.ExtraType.kExtraTrexMate);
		Game.CheckForMateAdventure();
		// Still in play after the punk, a sheriff and the mate-flagged sheriff, so the
		// mate-flagged one does not count as a second target.
		Assert.True(Game.CanInteract);
		Game.UpdateData(40, Constants.EnemyType.kEnemySherif);
		Assert.Equal("Adventure Complete", Label("AdventureTitle"));
		// 30 + 40 + 40 + 40 from the four kills plus the adventure's 200 makes 350: every kill
		// pays even where it doesn't count toward the target.
		Assert.Equal("350", Label("Currency"));
	}

	[Fact]
	public async Task WavesGoOnWhenThePoolRunsShort() {
		Program.Start(false);
		// One housewife in the pool: every wave asks for more than it holds.
		Engine.AddScene("GameScene", delegate {
			Scenes.BuildGameScene();
			EnemyGenerator generator = UnityEngine.Object.FindObjectsOfType<EnemyGenerator>()[0];
			generator.maxTriceratops = generator.maxRaptor = generator.maxPunks = generator.maxSherifs = generator.maxCarnotaurus = generator.maxBear = generator.maxWolf = generator.maxTrex = 0;
			generator.maxHouseWives = 1;
		});
		// Placing the first wave must end.
		Task placing = Task.Run(() => Do("click WildPlayClicked"));
		// If placing hangs, the five-second delay finishes first and Assert.Same fails instead of
		// the test blocking forever.
		Assert.Same(placing, await Task.WhenAny(placing, Task.Delay(5000)));
		// Each new wave takes the one housewife back out of the pool once she has been freed.
		for (int wave = 0; wave < 2; wave++) {
			Enemy person = Enemies.Single();
			person.ApplyDamage(person.maxHealth);
			person.Remove();
			Do("wait 10");
		}
		// The pool still holds one, so every wave has only her.
		Assert.Single(Enemies);
	}

	[Fact]
	public void JoystickAndKeysMoveThePlayer() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 3", "joystick 0 1", "wait 1");
		Assert.Equal("run", Player.GetComponent<Animation>().current);
		// A full push runs about seven units forward in one second.
		Assert.InRange(Player.transform.position.z, 6.5f, 7.5f);
		Do("joystick 0.5 0.3", "wait 1");
		Assert.Equal("walk", Player.GetComponent<Animation>().current);
		Assert.InRange(Player.transform.eulerAngles.y, 44, 46);
		// Once the joystick is released the player comes to rest within half a second and stays
		// there.
		Do("release", "wait 0.5");
		Vector3 stopped = Player.transform.position;
		Do("wait 0.5");
		Assert.Equal(stopped, Player.transform.position);
		// The keys drive the same run as the joystick.
		Do("keys 0 1", "wait 1");
		Assert.Equal("run", Player.GetComponent<Animation>().current);
		Assert.InRange(Vector3.Distance(stopped, Player.transform.position), 6.5f, 7.5f);
		Do("keys 0 0", "wait 0.5");
		stopped = Player.transform.position;
		Do("wait 0.5");
		Assert.Equal(stopped, Player.transform.position);
	}

	[Fact]
	public void NothingMovesOrDrainsWhilePaused() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 5", "joystick 0 1", "click PauseClicked");
		Vector3 player = Player.transform.position;
		Vector3[] enemies = Enemies.Select(enemy => enemy.transform.position).ToArray();
		float stamina = Stamina.Value;
		// The attack pressed while paused must not play its sound.
		Do("wait 5", "click AttackClicked");
		Assert.Equal("Paused", Label("PausedText"));
		Assert.Equal(player, Player.transform.position);
		Assert.Equal(enemies, Enemies.Select(enemy => enemy.transform.position));
		Assert.Equal(stamina, Stamina.Value);
		Assert.Equal(0, Printed("sound: PlayerAttackSound"));
		Do("click ResumeClicked", "wait 1");
		Assert.Null(Label("PausedText"));
		Assert.True(Stamina.Value < stamina);
		// The joystick is still held, so resuming moves the player straight on.
		Assert.True(Vector3.Distance(Player.transform.position, player) > 5);
	}

	[Fact]
	public void RestartHomeAndUpgradesLeaveTheRound() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 3", "click PauseClicked", "click RestartClicked");
		Assert.Equal("Loading...", Label("LoadingText"));
		// Restarting from the pause menu puts time back to normal speed and counts a second play.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(2, Controller.GetGamePlayCount());
		Do("wait 3", "click PauseClicked", "click HomeClicked");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		// 160 seconds are enough to lose the round, so the Upgrades button appears.
		Do("click WildPlayClicked", "wait 160", "click UpgradesClicked");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.NotNull(Label("UpgradesCurrency"));
		// The upgrades screen replaces the menu's currency label with its own until Back is
		// pressed.
		Assert.Null(Label("Currency"));
		Do("click UpgradesBackClicked");
		Assert.NotNull(Label("Currency"));
	}

	[Fact]
	public void ASecondControllerGoneLeavesTheFirstInPlay() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 3");
		// A second controller wakes, listening to the same stamina bar, and is gone again.
		GameObject second = new GameObject("SecondController");
		// The object stays inactive until the slider is set, so the new controller's Awake and
		// OnEnable run with it in place.
		second.SetActive(false);
		second.AddComponent<GameController>().staminaSlider = Stamina;
		second.SetActive(true);
		UnityEngine.Object.Destroy(second);
		float stamina = Stamina.Value;
		Do("wait 1");
		// The first controller still drains stamina after the second one is destroyed.
		Assert.True(Stamina.Value < stamina);
	}

	[Fact]
	public void TheCameraGlidesInThenSwitchesAndTurns() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 5");
		KTCamera camera = Camera.main.GetComponent<KTCamera>();
		Assert.Equal(0, Printed("sound: PlayerRoarSound"));
		Do("wait 3");
		Assert.Equal(camera.targetPos, camera.transform.localPosition);
		// The roar plays once the camera has glided into its target position.
		Assert.Equal(1, Printed("sound: PlayerRoarSound"));
		Do("click CameraClicked", "wait 2");
		Assert.Equal(camera.topTargetPos, camera.transform.localPosition);
		Do("drag 5", "wait 0.2");
		Vector3 turned = camera.transform.localPosition;
		// Dragging turns the camera between 1 and 10 units away from the top position, and it
		// swings back within three seconds.
		Assert.InRange(Vector3.Distance(turned, camera.topTargetPos), 1, 10);
		Do("wait 3");
		Assert.InRange(Vector3.Distance(camera.transform.localPosition, camera.topTargetPos), 0, 0.1f);
		Do("click CameraClicked", "wait 2");
		Assert.Equal(camera.targetPos, camera.transform.localPosition);
	}

	[Fact]
	public void TheSixthStartBringsRain() {
		Program.Start(false);
		Do("click WildPlayClicked");
		// The free-play click is start 1. Each pass checks for no rain, then restarts, so the loop
		// leads to start 6.
		for (int start = 2; start <= 6; start++) {
			Assert.DoesNotContain(Game.GetComponent<EffectsHandler>().rainEffects, rain => rain.activeSelf);
			Do("wait 2.1", "click PauseClicked", "click RestartClicked");
		}
		Assert.Single(Game.GetComponent<EffectsHandler>().rainEffects, rain => rain.activeSelf);
	}

	[Fact]
	public void EnemiesTurnRedWhenLowAndPayOnce() {
		StartBattle();
		Do("wait 3");
		Enemy bear = Enemies[0];
		EnergyBarToolkit.FilledRenderer3D bar = bear.energyBar.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
		// 44 points of damage keep the bar green and the 45th turns it red; the 115 dealt in all
		// kill the bear, and it pays and counts once.
		bear.ApplyDamage(44);
		Assert.Equal(Color.green, bar.textureBarColor);
		bear.ApplyDamage(1);
		Assert.Equal(Color.red, bar.textureBarColor);
		bear.ApplyDamage(35);
		bear.ApplyDamage(35);
		Assert.Equal("death", bear.GetComponent<Animation>().current);
		Assert.Equal(50, Controller.GetCurrency());
		Assert.Equal(1, Controller.GetTotalKills());
	}

	[Fact]
	public void DeadPeopleVanishAndGoBackToThePool() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 3");
		// Enemies that can't attack are the people, the kind shown fleeing.
		while (!Enemies.Any(enemy => !enemy.canAttack)) {
			Do("wait 1");
		}
		Do("wait 0.1");
		Enemy person = Enemies.First(enemy => !enemy.canAttack);
		// Only what the camera has seen becomes invisible: the person stands in front of the player.
		person.transform.position = Player.transform.TransformPoint(new Vector3(0, 0, 10));
		// A model of two parts: the puff hides both.
		Renderer hat = new GameObject("Hat").AddComponent<Renderer>();
		hat.transform.parent = person.transform;
		// A frame passes with the person in view, so the camera has seen them before they die.
		Do("wait 0.1");
		person.ApplyDamage(person.maxHealth);
		Assert.True(person.dieEffect.activeSelf);
		Do("wait 1");
		Assert.False(person.gameObject.activeSelf);
		Assert.True(person.IsFree());
		// The hat renderer is enabled again once the person is back in the pool.
		Assert.True(hat.enabled, "every renderer is on again for the next use");
	}

	[Fact]
	public void DeadBeastsLeftBehindGoBackToThePool() {
		Program.Start(false);
		Do("click WildPlayClicked", "wait 8");
		while (Game.CanInteract && !Enemies.Any(enemy => enemy.canAttack && !IsAlive(enemy))) {
			// Hunting in 0.2-second steps stops as soon as a beast lies dead or the round ends.
			Hunt(Constants.EnemyType.kEnemyNone, 0.2f);
		}
		Enemy beast = Enemies.First(enemy => enemy.canAttack && !IsAlive(enemy));
		Assert.Contains("dead", Program.Screen());
		// Running away for ten seconds leaves the corpse behind, and it is taken back into the
		// pool.
		Do("joystick 0 1", "wait 10");
		Assert.False(beast.gameObject.activeSelf);
		Assert.True(beast.IsFree());
		Assert.DoesNotContain("dead", Program.Screen());
		Assert.Contains(Enemies, enemy => IsAlive(enemy));
	}

	[Fact]
	public void EveryThirdPlayEndsWithAnInterstitial() {
		// The device flag is on, so ads are shown and printed.
		Program.Start(true);
		// The extra play counted here makes the count read 2 after the battle, and the
		// interstitial follows at the end of that round.
		Controller.UpdateGamePlayCount();
		Do("wait 1", "click BattlesClicked", "click Battle1Clicked", "wait 60");
		Assert.Equal(2, Controller.GetGamePlayCount());
		Assert.Equal(1, Printed("ad: interstitial shown"));
		Do("click RestartClicked", "wait 60");
		Assert.Equal(2, Printed("ad: interstitial shown"));
	}
}
