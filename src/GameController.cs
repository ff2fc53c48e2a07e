/*
 * Runs one play session of the game scene. Start resets the counters, reads the game type, copies
 * an adventure's targets and kill counts, sets up the enemy generator, and starts coroutines that
 * hide the loading panel and then enable the camera and radar. One state field gates input:
 * joystick moves, keys and stamina drain act only while it is Started. Kills arrive through
 * UpdateData and count toward a battle win or an adventure's targets. A win or an empty stamina
 * slider both end in ShowGameOverItems, which acts only once; other objects reach this instance
 * through SharedController.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	public KTPlayer player;
	public EnemyGenerator enemyGenerator;
	public SoundManager soundManager;
	public KTSlider staminaSlider;
	public AdventuresPanel adventuresPanel;
	public GameObject[] pausePanels;
	public GameObject[] gameOverPanels;
	public GameObject messagePanel;
	public GameObject gameOverExtraItems;
	public GameObject loadingPanel;
	public GameObject upgradeButton;
	public GameObject joystick;
	public UILabel currencyLabel;
	public UILabel gameOverLabel;
	public Transform gameOverSpriteTransform;
	public float maxTerrainXPos;
	public float maxTerrainZPos;
	public GameObject terrain;
	
	public float gameOverNormalYPos=60f;
	public float gameOverSpecialYPos=140f;
	
	/// <summary>
	/// Set by the first instance to Awake and cleared only by that instance's OnDestroy, so
	/// SharedController returns null before any Awake.
	/// </summary>
	private static GameController sharedInstance;
	private bool isUsingControls;
	private bool isUsingKeys;
	private int collectedCurrency;
	private int battleWonCount;
	private int adventuresCompleteBonus;
	/// <summary>
	/// NotStarted until the intro message ends or the adventure start is clicked, then Started;
	/// PauseGame switches it to Paused and back, and ShowGameOverItems sets Ended.
	/// </summary>
	private Constants.GameState state=Constants.GameState.kGameStateNotStarted;
	private Constants.ExtraType adventuresExtra;
	private Constants.EnemyType[] adventuresEnemyTypes;
	private Constants.EnemyType adventuresEnemyParent;
	/// <summary>
	/// Kills still needed per target, matched by index to adventuresEnemyTypes; the adventure is
	/// won when all entries reach zero.
	/// </summary>
	private int[] adventuresCompleteValues;
	private int extraCount;
	
	void Awake ()
	{
		if (sharedInstance == null)
			sharedInstance = this;
	}
    #region EVENTS
	void OnEnable ()
	{
		// Paired with OnDisable; a newly built delegate still removes this one because delegates
		// with the same target and method compare equal.
		staminaSlider.SliderEmpty +=new KTSlider.KTSliderDelegate(SliderEmpty);
	}

	void OnDisable ()
	{
		staminaSlider.SliderEmpty -=new KTSlider.KTSliderDelegate(SliderEmpty);
	}
	#endregion
	// Use this for initialization
	void Start ()
	{
		Controller.Init ();
		isUsingControls = false;
		staminaSlider.Init (Controller.GetGameTime ());
		collectedCurrency=0;
		battleWonCount=0;
		adventuresCompleteBonus=0;
		extraCount=0;
		// A zero value only refreshes the currency label, since kills are counted only for
		// positive values.
		UpdateData (0);
		state=Constants.GameState.kGameStateNotStarted;
		adventuresExtra=Constants.ExtraType.kExtraNone;
		adventuresEnemyParent=Constants.EnemyType.kEnemyNone;
		
		// Outside adventures each session adds to the play count that drives the ads and the
		// game-over layout.
		if (Controller.GetGameType ()!=Constants.GameType.kGameTypeAdventures) {
			Controller.UpdateGamePlayCount();
			if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer){
				messagePanel.SetActive(true);					
			}else{
				
			}

		} else {
			Constants.AdventuresData ad=Controller.GetAdventuresData();
			string heading=ad.Heading();
			string desc=ad.Description();
			adventuresCompleteBonus=ad.BonusValue();
			extraCount=ad.ExtraCount();
			adventuresExtra=ad.Extra();

			// Both arrays are filled by the same index up to KillCount's length, so TargetType
			// needs at least that many entries, and at least one, since its first entry becomes
			// adventuresEnemyParent.
			adventuresCompleteValues=new int[ad.KillCount().Length];
			adventuresEnemyTypes=new Constants.EnemyType[ad.TargetType().Length];
			adventuresEnemyParent=ad.TargetType()[0];
			for(int i=0;i<adventuresCompleteValues.Length;i++)
			{
				adventuresCompleteValues[i]=ad.KillCount()[i];
				adventuresEnemyTypes[i]=ad.TargetType()[i];
			}
			adventuresPanel.Init(Constants.AdventuresPanelType.kAdventuresPanelStart, "Adventure "+Controller.adventureNumber, heading, desc, -1);

		}
		// Outside adventures this passes no extra, a count of zero and no parent type.
		enemyGenerator.Init (adventuresExtra,extraCount,adventuresEnemyParent);

		terrain.SetActive (true);
		
		StartCoroutine (HideLoadingPanel ());
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the Started state passes CanInteract, so pause, the intro and game over all freeze
		// stamina drain and keyboard input.
		if (CanInteract && HasGameStarted) {
			staminaSlider.UpdateSlider();
			CheckKeyboardControls();
			
		}
	}
	
	#region TOUCH_EVENTS
	private void On_JoystickMoveStart (MovingJoystick move)
	{
		if (CanInteract && HasGameStarted) {
			Move (new Vector2 (move.joystickValue.x, move.joystickValue.y), move.joystickAxis.y);
			// While set, KTCamera ignores mouse and touch drags, so steering the joystick does not
			// also orbit the camera.
			isUsingControls=true;
		}
	}

	private void On_JoystickMove (MovingJoystick move)
	{
		if (CanInteract && HasGameStarted) {
			Move (new Vector2 (move.joystickValue.x, move.joystickValue.y), move.joystickAxis.y);	
		}
	}

	private void On_JoystickMoveEnd (MovingJoystick move)
	{
		if (CanInteract && HasGameStarted) {
			player.Move(Vector2.zero, Constants.PlayerState.kPlayerIdle);
			isUsingControls=false;
		}
	}
	
	/// <summary>
	/// Walks unless the vertical axis is at least 0.5; a push with y = 0.7 runs, while y = 0.3 or
	/// any backward push walks.
	/// </summary>
	private void Move(Vector2 movingVal, float yAxis)
	{
		Constants.PlayerState playerState=Constants.PlayerState.kPlayerWalking;
		if(yAxis>=0.5f)
		{
			playerState=Constants.PlayerState.kPlayerRunning;
		}
		player.Move(movingVal, playerState);

	}
	#endregion
	void OnDestroy ()
    {
		// Only the shared controller's own end clears it; a second one leaves it in use.
		if (sharedInstance == this)
			sharedInstance = null;
	}

	private void SliderEmpty ()
	{
		// ShowGameOverItems gets its default of -1 stars here, so in adventures running out of
		// stamina always shows the failed panel.
		player.Die ();
        if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
        {
            gameOverLabel.text = "You Lost, Try Again";
            soundManager.PlayLoseSound();
        }
		ShowGameOverItems();
	}

	private void BattleWon ()
	{
		// Only ShowGameOverItems checks the state, so the label and win sound that follow are set
		// even when the game had already ended.
		ShowGameOverItems ();
		gameOverLabel.text = "You Won!";
		soundManager.PlayWinSound ();
	}

	private void ShowGameOverItems (int stars = -1)
	{
		// Makes game over happen once: a later call, such as a kill after stamina ran out, finds
		// Ended and does nothing.
		if (state != Constants.GameState.kGameStateEnded) {
			state=Constants.GameState.kGameStateEnded;
			enemyGenerator.StopGeneration();
			if (Controller.GetGameType () == Constants.GameType.kGameTypeAdventures) {
				// Three stars come only from RegisterAdventure, once every target's count is zero.
				if (stars == 3) {
					UpdateData (adventuresCompleteBonus);
					Controller.UpdateCurrency (adventuresCompleteBonus);
					adventuresPanel.Init (Constants.AdventuresPanelType.kAdventuresPanelCompleted, "Adventure Complete", string.Empty, "Well Done Dino", 3);
					Controller.UnlockAdventure (Controller.adventureNumber + 1);
					Controller.SetAventureStars (Controller.adventureNumber, 3);
					player.BecomeIdle (true);
					soundManager.PlayWinSound ();

				} else {
					adventuresPanel.Init (Constants.AdventuresPanelType.kAdventuresPanelFailed, "Adventure Failed", string.Empty, "Try Again Dino",0);
					soundManager.PlayLoseSound ();
				}
				
			} else {
				for (int i = 0; i < gameOverPanels.Length; i++) {
					gameOverPanels [i].SetActive (true);
				}
				UpdateGameOverUI ();
				int str = Controller.GetStrengthPoints ();
				int spd = Controller.GetSpeedPoints ();
				int stamina = Controller.GetStaminaPoints ();
				// The upgrade button is hidden only when strength, speed and stamina points are
				// all at least 10.
				if (str >= 10 && spd >= 10 && stamina >= 10) {
					upgradeButton.SetActive (false);
				}
				
			}
			int gp=Controller.GetGamePlayCount();
			// The play count grows only outside adventures; plays 3, 6 and 9 show an interstitial,
			// and the gp > 1 test rules out a count of zero.
			if(gp%3==0&&gp>1){
				AdManager.ShowInterstial(false);
			}
		}
	}

	private void UpdateGameOverUI ()
	{
		int gamePlayVal = Controller.GetGamePlayCount ();
		float yPos = 0;
		// Play 1 always gets the raised layout with extra items; plays 3 and 5 get it only with at
		// most 3 stamina points, so play 3 with 2 points puts the sprite at gameOverSpecialYPos.
		if (gamePlayVal == 1 || ((gamePlayVal == 3 || gamePlayVal == 5) && Controller.GetStaminaPoints () <= 3)) {
			gameOverExtraItems.SetActive (true);
			yPos = gameOverSpecialYPos;
		} else {
			yPos = gameOverNormalYPos;
		}
		gameOverSpriteTransform.localPosition = new Vector3 (gameOverSpriteTransform.localPosition.x, yPos, gameOverSpriteTransform.localPosition.z);
	}

	private void LoadLevel (string levelName)
	{
		// Time.timeScale survives a scene load, so an open pause panel means time is set back to 1
		// before loading.
		for (int i = 0; i < pausePanels.Length; i++) {
			if (pausePanels [i].activeSelf) {
				PauseGame (false);
			}
		}

		for (int i = 0; i < gameOverPanels.Length; i++) {
			if (gameOverPanels [i].activeSelf) {
				gameOverPanels [i].SetActive (false);
			}
		}

		if (adventuresPanel.gameObject.activeSelf) {
			adventuresPanel.gameObject.SetActive (false);
		}

		messagePanel.SetActive (true);
		Resources.UnloadUnusedAssets ();
		Application.LoadLevel (levelName);
	}
	
	private IEnumerator HideLoadingPanel ()
	{
		// Waits two seconds before revealing the joystick; this wait stops while the time scale is
		// zero.
		yield return new WaitForSeconds (2f);
		loadingPanel.SetActive(false);
		joystick.SetActive (true);
		if (Controller.GetGameType () != Constants.GameType.kGameTypeAdventures) {
			// On mobile, play starts 4.5 seconds after the message shows; elsewhere it starts at
			// once, and adventures stay NotStarted until AdventuresPlayClicked.
			if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer){
				messagePanel.SetActive(true);
				StartCoroutine(HideMessagePanel());
			}else{
				state = Constants.GameState.kGameStateStarted;
				messagePanel.SetActive(false);
			}
			if (Controller.GetGameType () == Constants.GameType.kGameTypeBattles) {
				soundManager.PlayBattleStartSound ();		
			}
		}
		// Freezes all three rotation axes and drops any other constraint flags the body had.
		player.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
		StartCoroutine (EnableComps ());
		StartCoroutine (player.PlayStartingSound ());

	}

	private IEnumerator EnableComps ()
	{
		yield return new WaitForSeconds (0.5f);
		Camera.main.GetComponent<KTCamera> ().enabled = true;
		player.GetComponent<RadarSystem> ().enabled = true;
	}
	
	private IEnumerator HideMessagePanel ()
	{
		yield return new WaitForSeconds (4.5f);
		messagePanel.SetActive (false);
		state = Constants.GameState.kGameStateStarted;
	}

	
	private void CheckKeyboardControls ()
	{
		// The keys move the player as the joystick does; letting them go stops it, and the
		// joystick's movement is left alone while no key is held.
		float horizontal = Input.GetAxis ("Horizontal");
		float vertical = Input.GetAxis ("Vertical");
		if (horizontal != 0 || vertical != 0) {
			Move (new Vector2 (horizontal, vertical), vertical);
			isUsingKeys = true;
		} else if (isUsingKeys) {
			player.Move (Vector2.zero, Constants.PlayerState.kPlayerIdle);
			isUsingKeys = false;
		}
	}
	
	public static GameController SharedController ()
	{
		return sharedInstance;
	}
	
	public bool UsingControls
	{
		get
		{
			return isUsingControls;
		}
	}
	
	/// <summary>
	/// Maps each listed enemy type to a fixed number from 1 to 9; any other type, including
	/// kEnemyNone, gives 0.
	/// </summary>
	public int GetEnemyTypeNumber (Constants.EnemyType type)
	{
		int val = 0;
		switch (type) {
			
		case Constants.EnemyType.kEnemyTriceratops:
			val = 7;
			break;
			
		case Constants.EnemyType.kEnemyRaptor:
			val = 5;
			break;
			
		case Constants.EnemyType.kEnemyHouseWive:
			val = 1;
			break;
			
		case Constants.EnemyType.kEnemyPunk:
			val = 2;
			break;
			
		case Constants.EnemyType.kEnemySherif:
			val = 3;
			break;
			
		case Constants.EnemyType.kEnemyCarnotaurus:
			val = 8;
			break;
			
		case Constants.EnemyType.kEnemyBear:
			val = 4;
			break;
			
		case Constants.EnemyType.kEnemyWolf:
			val = 6;
			break;
			
		case Constants.EnemyType.kEnemyTrex:
			val = 9;
			break;
		}
		
		return val;
	}
	
	/// <summary>
	/// Unlisted types, including kEnemyNone, give an empty string.
	/// </summary>
	public string GetEnemyTag (Constants.EnemyType type)
	{
		string val = string.Empty;
		switch (type) {
			
		case Constants.EnemyType.kEnemyTriceratops:
			val = "Triceratops";
			break;
			
		case Constants.EnemyType.kEnemyRaptor:
			val = "Raptor";
			break;
			
		case Constants.EnemyType.kEnemyHouseWive:
			val = "HouseWive";
			break;
			
		case Constants.EnemyType.kEnemyPunk:
			val = "Punk";
			break;
			
		case Constants.EnemyType.kEnemySherif:
			val = "Sherif";
			break;
			
		case Constants.EnemyType.kEnemyCarnotaurus:
			val = "Carnotaurus";
			break;
			
		case Constants.EnemyType.kEnemyBear:
			val = "Bear";
			break;
			
		case Constants.EnemyType.kEnemyWolf:
			val = "Wolf";
			break;
			
		case Constants.EnemyType.kEnemyTrex:
			val = "Trex";
			break;
		}
		
		return val;
	}

	/// <summary>
	/// Adds val to the shown total; only a positive val counts as a kill, toward battle wins or
	/// toward the adventure target matching type and extra, and other game types only add currency.
	/// </summary>
	public void UpdateData (int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, Constants.ExtraType extra = Constants.ExtraType.kExtraNone)
	{
		collectedCurrency += val;
		currencyLabel.text=collectedCurrency.ToString ();
		if (val > 0) {
			if (Controller.GetGameType () == Constants.GameType.kGameTypeBattles) {
				UpdateBattleWonCount ();
			} else if (Controller.GetGameType () == Constants.GameType.kGameTypeAdventures) {
				UpdateAdventuresCount (type, extra);
			}
		}
	}
	/// <summary>
	/// Counts a Trex kill without adding currency, and only when the adventure's extra is the mate.
	/// </summary>
	public void CheckForMateAdventure(){
		if (adventuresExtra == Constants.ExtraType.kExtraTrexMate) {
			UpdateAdventuresCount(Constants.EnemyType.kEnemyTrex,adventuresExtra);
		}

	}

    public void ReduceEnemies(Enemy enemy)
    {
        enemyGenerator.ReduceEnemies(enemy);
    }
	
	public void PauseGame (bool isPaused)
	{
		if (isPaused) {
			state = Constants.GameState.kGameStatePaused;
			// A time scale of 0 also halts physics and the WaitForSeconds delays of the coroutines
			// above.
			Time.timeScale = 0;
		} else {
			state= Constants.GameState.kGameStateStarted;
			Time.timeScale = 1;
		}
		for (int i = 0; i < pausePanels.Length; i++) {
			pausePanels [i].SetActive (isPaused);
		}
	}
	
	public void HomePressed ()
	{
		LoadLevel ("MenuScene");
	}
	
	public void RestartPressed ()
	{
		LoadLevel (Application.loadedLevelName);
	}

	public void ApplyPlayerDamage(int damageValue)
	{
		staminaSlider.UpdateSliderValue (damageValue);
	}

	public void RefillHealth ()
	{
		staminaSlider.Refill ();
	}

	private void UpdateBattleWonCount ()
	{
		battleWonCount++;
		// Equality is needed, so with a battleEnemyCount of 5 the fifth kill wins and any later
		// kill does nothing further.
		if (battleWonCount == Controller.battleEnemyCount) {
			BattleWon();	
		}
	}

	private void UpdateAdventuresCount (Constants.EnemyType type, Constants.ExtraType extra)
	{
		// Only the first target matching both type and extra is counted; a kill whose extra
		// differs from the adventure's counts for nothing.
		for(int i=0; i<adventuresEnemyTypes.Length; i++)
		{
			if(adventuresEnemyTypes[i]==type&&extra==adventuresExtra)
			{
				RegisterAdventure(type, i);
				break;
			}
		}
	}

	private void RegisterAdventure (Constants.EnemyType type, int index)
	{
		// Counts stop at zero, so extra kills of a finished target cannot offset other targets,
		// but the end check still runs.
		if (adventuresCompleteValues[index] > 0) {
			adventuresCompleteValues[index]--;
		}
		
		if (ShouldEndAdventure ()) {
			ShowGameOverItems (3);
		}
	}

	/// <summary>
	/// Sums the remaining counts; [0, 2] gives 2 and keeps the adventure going, and all zeros ends
	/// it.
	/// </summary>
	private bool ShouldEndAdventure ()
	{
		int val = 0;
		for (int i = 0; i < adventuresCompleteValues.Length; i++) {
			val += adventuresCompleteValues [i];
		}
		
		if (val == 0) {
			return true;
		}
		return false;
	}

	public void AdventuresPlayClicked ()
	{
		// The first click starts the adventure. Any later click, after it has ended, reloads: the
		// next adventure up to maxAdventures once every target is done, else the same one.
		if (!HasGameStarted) {
			messagePanel.SetActive(false);
			adventuresPanel.gameObject.SetActive (false);
			state=Constants.GameState.kGameStateStarted;
		} else {
			// The adventure number rises only after a win and never past maxAdventures; otherwise
			// the same adventure reloads.
			if (ShouldEndAdventure () && Controller.adventureNumber < Controller.maxAdventures) {
				Controller.adventureNumber++;
			}
			RestartPressed ();
		}
	}

	public void PlayBackgroundSound (bool isDay)
	{
		soundManager.PlayBackgroundSound (isDay);
	}
	
	public void CallEnemyGenerator ()
	{
	}
	
	public void UpgradesPressed ()
	{
		// Sets a flag on Controller before loading the menu scene.
		Controller.shouldSwitchToUpgrades = true;
		HomePressed ();
	}

	public bool CanInteract
	{
		get
		{
			if(state==Constants.GameState.kGameStateStarted)
				return true;
			return false;
		}
	}

	/// <summary>
	/// True in Started, Paused and Ended, so it tells whether play ever began rather than whether
	/// it is running.
	/// </summary>
	public bool HasGameStarted
	{
		get
		{
			if(state==Constants.GameState.kGameStateNotStarted)
				return false;
			return true;
		}
	}

}
