/*
 * Builds both scenes in code as objects, components and field links, for Program to register with
 * Engine by scene name. Make creates a named GameObject under an optional parent with a chosen
 * active state, and Label, Sprite, Button, Buttons and Sound each add one component to such an
 * object. BuildMenuScene wires Menu to its submenus and labels, and BuildGameScene wires
 * GameController to its sounds, stamina bar, panels, player, camera, terrain and enemy generator.
 * Enemy builds the inactive templates that the generator is given. Submenus and panels start
 * inactive, so only what the game code switches on can be seen or clicked.
 */
using UnityEngine;

/// <summary>
/// MenuScene and GameScene as their scene files would hold them. Buttons are named after the
/// handler method they call, but for the adventure buttons, whose names LevelButtonClicked reads.
/// </summary>
public static class Scenes {
	/// <summary>
	/// FindObjectsOfType skips objects that are inactive or sit under an inactive parent, so
	/// Program's screen and clicks see only what is switched on.
	/// </summary>
	static GameObject Make(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			// Parenting comes before SetActive, so a child of an inactive panel stays hidden even
			// when its own flag is on.
			go.transform.parent = parent.transform;
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Most labels start empty, and Menu.UpdateLabels or the game code fills them later.
	/// </summary>
	static UILabel Label(string name, GameObject parent, string text) {
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(string name, GameObject parent, string spriteName) {
		UISprite sprite = Make(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// The object name is what Program.Click matches against the first word of a command.
	/// </summary>
	static UIButton Button(string name, GameObject parent) {
		return Make(name, parent).AddComponent<UIButton>();
	}

	/// <summary>
	/// No references are kept, because a click finds these buttons by name and the handler method
	/// by reflection.
	/// </summary>
	static void Buttons(GameObject parent, params string[] names) {
		foreach (string name in names) {
			Button(name, parent);
		}
	}

	static AudioSource Sound(string name, GameObject parent) {
		return Make(name, parent).AddComponent<AudioSource>();
	}

	/// <summary>
	/// MenuClickHandler gets this Menu, and Program.Click looks for that handler before
	/// GameplayClickHandler.
	/// </summary>
	public static void BuildMenuScene() {
		GameObject root = Make("Menu", null);
		Menu menu = root.AddComponent<Menu>();
		root.AddComponent<MenuClickHandler>().menu = menu;

		menu.mainMenu = Make("MainMenu", root);
		menu.currencyLabel = Label("Currency", menu.mainMenu, string.Empty);
		Buttons(menu.mainMenu, "WildPlayClicked", "AdventuresClicked", "BattlesClicked", "UpgradesClicked", "KillsClicked", "ShowRewardedVideo", "MoreGamesClicked");

		// One button per adventure, Controller.maxAdventures in all, named AdventureBtn1 and
		// onward.
		menu.adventuresMenu = Make("AdventuresMenu", root, false);
		menu.adventureButtons = new UIButton[Controller.maxAdventures];
		for (int i = 0; i < menu.adventureButtons.Length; i++) {
			menu.adventureButtons[i] = Button("AdventureBtn" + (i + 1), menu.adventuresMenu);
			// The label is a child of its button so that Menu.ShowAdventuresMenu can reach it with
			// GetComponentInChildren.
			Label("AdventureLabel" + (i + 1), menu.adventureButtons[i].gameObject, string.Empty);
		}
		Buttons(menu.adventuresMenu, "AdventuresBackClicked");

		menu.upgradesMenu = Make("UpgradesMenu", root, false);
		menu.upgradesCurrencyLabel = Label("UpgradesCurrency", menu.upgradesMenu, string.Empty);
		menu.strengthLevelLabel = Label("StrengthLevel", menu.upgradesMenu, string.Empty);
		menu.strengthPriceLabel = Label("StrengthPrice", menu.upgradesMenu, string.Empty);
		menu.speedLevelLabel = Label("SpeedLevel", menu.upgradesMenu, string.Empty);
		menu.speedPriceLabel = Label("SpeedPrice", menu.upgradesMenu, string.Empty);
		menu.staminaLevelLabel = Label("StaminaLevel", menu.upgradesMenu, string.Empty);
		menu.staminaPriceLabel = Label("StaminaPrice", menu.upgradesMenu, string.Empty);
		Buttons(menu.upgradesMenu, "StrengthUpgradeClicked", "SpeedUpgradeClicked", "StaminaUpgradeClicked", "UpgradesBackClicked");

		// In the order of the numbers the kills are saved under.
		string[] killNames = { "HouseWive", "Punk", "Sherif", "Bear", "Raptor", "Wolf", "Triceratops", "Carnotaurus", "Trex" };
		menu.killsMenu = Make("KillsMenu", root, false);
		// There are nine entries, so Menu.ShowKillsMenu reads GetKills(1) to GetKills(9), and
		// label names follow, such as "HouseWiveKills".
		menu.killLabels = new UILabel[killNames.Length];
		for (int i = 0; i < killNames.Length; i++) {
			menu.killLabels[i] = Label(killNames[i] + "Kills", menu.killsMenu, string.Empty);
		}
		menu.totalKillsLabel = Label("TotalKills", menu.killsMenu, string.Empty);
		Buttons(menu.killsMenu, "KillsBackClicked");

		menu.battlesMenu = Make("BattlesMenu", root, false);
		Buttons(menu.battlesMenu, "Battle1Clicked", "Battle2Clicked", "Battle3Clicked", "Battle4Clicked", "Battle5Clicked", "Battle6Clicked", "BattlesBackClicked");

		// Menu.PayForUpgrade turns this popup on when the player is short of coins, and its fixed
		// text never changes.
		menu.upgradesPopup = Make("UpgradesPopup", root, false);
		Label("PopupText", menu.upgradesPopup, "Not enough coins");
		Buttons(menu.upgradesPopup, "UpgradesPopupClicked");

		// This empty object serves only as SmoothFollow's target, and the follow starts disabled.
		GameObject dino = Make("MenuDino", null);
		GameObject cameraObject = Make("MenuCamera", null);
		// The tag lets Camera.main find this camera.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3(0, 2, -20);
		cameraObject.AddComponent<Camera>();
		CameraMove move = cameraObject.AddComponent<CameraMove>();
		move.targetPos = new Vector3(0, 5, -10);
		move.targetAngles = new Vector3(20, 0, 0);
		SmoothFollow follow = cameraObject.AddComponent<SmoothFollow>();
		follow.target = dino.transform;
		follow.enabled = false;
	}

	public static void BuildGameScene() {
		GameObject root = Make("GameController", null);
		GameController controller = root.AddComponent<GameController>();
		// This is the handler Program.Click falls back to when it finds no MenuClickHandler.
		root.AddComponent<GameplayClickHandler>();
		// Both rain objects start off, and Program.Screen lists only the ones that are active.
		root.AddComponent<EffectsHandler>().rainEffects = new GameObject[] { Make("LightRain", root, false), Make("HeavyRain", root, false) };
		SoundManager sounds = controller.soundManager = root.AddComponent<SoundManager>();
		sounds.dayBackgroundSource = Sound("DayBackgroundSound", root);
		sounds.nightBackgroundSource = Sound("NightBackgroundSound", root);
		sounds.winSource = Sound("WinSound", root);
		sounds.loseSource = Sound("LoseSound", root);
		sounds.battleStartSource = Sound("BattleStartSound", root);
		// The slider needs fillSprite, because Refill and UpdateSliderValue write its fillAmount.
		controller.staminaSlider = root.AddComponent<KTSlider>();
		controller.staminaSlider.fillSprite = Sprite("StaminaFill", root, "StaminaBar");
		EnemyGenerator generator = controller.enemyGenerator = root.AddComponent<EnemyGenerator>();

		controller.currencyLabel = Label("Currency", root, string.Empty);
		// These buttons sit directly on the active root, so they stay clickable for the whole
		// round.
		Buttons(root, "AttackClicked", "PauseClicked", "CameraClicked");
		// Only the loading panel starts visible, and every other panel starts inactive.
		controller.loadingPanel = Make("LoadingPanel", root);
		Label("LoadingText", controller.loadingPanel, "Loading...");
		controller.messagePanel = Make("MessagePanel", root, false);
		Label("MessageText", controller.messagePanel, "Touch to play");
		controller.joystick = Make("Joystick", root, false);

		GameObject pausePanel = Make("PausePanel", root, false);
		Label("PausedText", pausePanel, "Paused");
		// RestartClicked and HomeClicked also exist on the game-over and adventure panels, but
		// Click finds only the ones under the active panel.
		Buttons(pausePanel, "ResumeClicked", "RestartClicked", "HomeClicked");
		controller.pausePanels = new GameObject[] { pausePanel };

		GameObject gameOverPanel = Make("GameOverPanel", root, false);
		controller.gameOverPanels = new GameObject[] { gameOverPanel };
		controller.gameOverLabel = Label("GameOverText", gameOverPanel, "Game Over");
		controller.gameOverExtraItems = Make("ExtraItems", gameOverPanel, false);
		Label("ExtraItemsText", controller.gameOverExtraItems, "Upgrade your dino to last longer");
		// The button has the same name as the main menu's UpgradesClicked, and the controller
		// keeps its GameObject so it can show or hide it.
		controller.upgradeButton = Button("UpgradesClicked", gameOverPanel).gameObject;
		controller.gameOverSpriteTransform = Sprite("GameOverSprite", gameOverPanel, "GameOver").transform;
		Buttons(gameOverPanel, "RestartClicked", "HomeClicked", "MoreGamesClicked");

		GameObject adventurePanel = Make("AdventuresPanel", root, false);
		AdventuresPanel panel = controller.adventuresPanel = adventurePanel.AddComponent<AdventuresPanel>();
		panel.titleLabel = Label("AdventureTitle", adventurePanel, string.Empty);
		panel.headingLabel = Label("AdventureHeading", adventurePanel, string.Empty);
		panel.descriptionLabel = Label("AdventureDescription", adventurePanel, string.Empty);
		panel.stars = new UISprite[] { Sprite("Star1", adventurePanel, "Star"), Sprite("Star2", adventurePanel, "Star"), Sprite("Star3", adventurePanel, "Star") };
		panel.restartButton = Button("RestartClicked", adventurePanel);
		panel.homeButton = Button("HomeClicked", adventurePanel);
		panel.playButton = Button("AdventuresPlayClicked", adventurePanel);

		GameObject playerObject = Make("Player", null);
		playerObject.tag = "Player";
		KTPlayer player = controller.player = playerObject.AddComponent<KTPlayer>();
		playerObject.AddComponent<Rigidbody>();
		playerObject.AddComponent<Collider>().size = new Vector3(2, 3, 5);
		// KTPlayer.Attack waits for the attack clip's length before the next bite, so a bite comes
		// at most every 0.8 seconds.
		Animation clips = playerObject.AddComponent<Animation>();
		clips.AddClip("idle", 2);
		clips.AddClip("walk", 1);
		clips.AddClip("run", 0.8f);
		clips.AddClip("attack", 0.8f);
		clips.AddClip("hurt", 0.5f);
		clips.AddClip("death", 2);
		player.attackSource = Sound("PlayerAttackSound", playerObject);
		player.damageSource = Sound("PlayerHurtSound", playerObject);
		player.roarSource = Sound("PlayerRoarSound", playerObject);
		// RadarSystem starts disabled, so no enemy is provoked while the scene loads.
		playerObject.AddComponent<RadarSystem>().enabled = false;

		// The camera starts high behind the player and glides down to targetPos once enabled.
		GameObject cameraTarget = Make("CameraTarget", playerObject);
		// Being a child of the player, the target stays 3 units above it wherever it moves.
		cameraTarget.transform.localPosition = new Vector3(0, 3, 0);
		GameObject cameraObject = Make("MainCamera", playerObject);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3(0, 30, -40);
		cameraObject.AddComponent<Camera>();
		KTCamera camera = cameraObject.AddComponent<KTCamera>();
		camera.enabled = false;
		camera.target = cameraTarget.transform;
		camera.targetTransform = cameraTarget.transform;
		// The camera holds two poses: targetPos sits 6 up and 12 behind at a 15 degree tilt, and
		// topTargetPos sits 25 up at an 80 degree tilt.
		camera.speed = 1;
		camera.targetPos = new Vector3(0, 6, -12);
		camera.targetRotation = new Vector3(15, 0, 0);
		camera.topTargetPos = new Vector3(0, 25, -3);
		camera.topTargetRotation = new Vector3(80, 0, 0);

		// The terrain starts inactive and is tagged so it can be found by tag.
		controller.terrain = Make("Terrain", null, false);
		controller.terrain.tag = "Terrain";
		controller.maxTerrainXPos = 500;
		controller.maxTerrainZPos = 500;

		generator.enemyPool = Make("EnemyPool", null).transform;
		generator.placementDifference = 40;
		generator.maxTriceratops = 4;
		generator.maxRaptor = 4;
		generator.maxHouseWives = 6;
		generator.maxPunks = 6;
		generator.maxSherifs = 6;
		generator.maxCarnotaurus = 4;
		generator.maxBear = 4;
		generator.maxWolf = 2;
		generator.maxTrex = 2;
		// Each entry gives type, health, reward, damage, speed and reach. For the Trex, speed 280
		// is 5.6 units a second and damage 4 takes 2 a second. People have damage 0 and do not
		// bite.
		generator.enemies = new Enemy[] {
			Enemy(Constants.EnemyType.kEnemyTriceratops, 120, 80, 2, 250, 7),
			Enemy(Constants.EnemyType.kEnemyRaptor, 60, 60, 2, 350, 5),
			Enemy(Constants.EnemyType.kEnemyHouseWive, 20, 20, 0, 150, 5),
			Enemy(Constants.EnemyType.kEnemyPunk, 40, 30, 0, 180, 5),
			Enemy(Constants.EnemyType.kEnemySherif, 40, 40, 0, 180, 5),
			Enemy(Constants.EnemyType.kEnemyCarnotaurus, 120, 100, 4, 300, 7),
			Enemy(Constants.EnemyType.kEnemyBear, 80, 50, 2, 300, 5),
			Enemy(Constants.EnemyType.kEnemyWolf, 60, 40, 2, 350, 5),
			Enemy(Constants.EnemyType.kEnemyTrex, 200, 150, 4, 280, 8)
		};
		// This is a second Trex template with damage 0 that cannot attack. Its extra flag makes
		// RadarSystem call CheckForMateAdventure when the player comes near.
		generator.trexMate = Enemy(Constants.EnemyType.kEnemyTrex, 200, 150, 0, 280, 8);
		// The name sets it apart from the Trex template's object name, while Program.Screen still
		// prints it as Trex from its type.
		generator.trexMate.name = "TrexMate";
		generator.trexMate.extra = Constants.ExtraType.kExtraTrexMate;
		generator.trexMate.canAttack = false;
	}

	/// <summary>
	/// An inactive enemy template. speed is per fixed step: it moves at speed * 0.02 units a second.
	/// A bite takes damage / 2 every second, half the attack clip.
	/// People run from the player and vanish in a puff; beasts and dinosaurs bite and have a death
	/// clip.
	/// </summary>
	static Enemy Enemy(Constants.EnemyType type, int health, int reward, int damage, int speed, float reach) {
		bool isPerson = type == Constants.EnemyType.kEnemyHouseWive || type == Constants.EnemyType.kEnemyPunk || type == Constants.EnemyType.kEnemySherif;
		// Substring(6) drops the six-letter enum prefix, so kEnemyTrex gives the object name
		// "Trex". Program.Screen shortens the type the same way.
		GameObject go = Make(type.ToString().Substring(6), null, false);
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.type = type;
		enemy.canAttack = !isPerson;
		enemy.maxHealth = health;
		enemy.rewardValue = reward;
		enemy.damageValue = damage;
		enemy.speed = speed;
		enemy.distanceCheckValue = reach;
		// The clip names set here match the clips added below, so each state the enemy plays has a
		// clip.
		enemy.runAnimSpeed = 1;
		enemy.idleAnimName = new string[] { "idle" };
		enemy.runningAnimName = "run";
		enemy.attackAnimName = "attack";
		enemy.deathAnimName = "death";
		go.AddComponent<Collider>().size = new Vector3(2, 2, 4);
		go.AddComponent<Rigidbody>();
		Animation clips = go.AddComponent<Animation>();
		clips.AddClip("idle", 2);
		clips.AddClip("run", 1);
		clips.AddClip("attack", 2);
		// People get a hidden DieEffect and no death clip, while beasts get a death clip instead.
		if (isPerson) {
			enemy.dieEffect = Make("DieEffect", go, false);
		} else {
			clips.AddClip("death", 2);
		}
		// The end point sits 3 units ahead of the enemy and moves with it.
		enemy.lineCastEnd = Make("LineCastEnd", go).transform;
		enemy.lineCastEnd.localPosition = new Vector3(0, 0, 3);
		// Program.Screen shows an enemy as dead once this bar's object is inactive.
		GameObject bar = Make("EnergyBar", go);
		enemy.energyBar = bar.AddComponent<EnergyBar>();
		bar.AddComponent<EnergyBarToolkit.FilledRenderer3D>();
		GameObject model = Make("Model", go);
		model.AddComponent<Renderer>();
		model.AddComponent<EnemyRenderer>().parent = enemy;
		return enemy;
	}
}
