/*
 * Drives one pooled enemy through the states Free, Idle, Running, ChangingDirection, Attacking and
 * Dead. Reset caches its components, refills health and leaves the object inactive and Free. Init
 * runs after the enemy is positioned: it makes it Idle, shows its energy bar and starts a
 * repeating CheckForRemoval. Provoked starts the run. Update checks attack range and steers around
 * obstacles, FixedUpdate sets the rigidbody velocity, and attack damage arrives through repeating
 * Invoke ticks. ApplyDamage leads to Die and rewards, and Remove hands a dead enemy back to the
 * generator's ReduceEnemies.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
	
	/// <summary>
	/// End point of the obstacle linecast in CheckInFront. Reset moves its height to match the
	/// height of the line's start.
	/// </summary>
	public Transform 	lineCastEnd;
	public GameObject	model;
	
	public Constants.EnemyType type;
	public Constants.ExtraType extra;
	public EnergyBar	energyBar;
	public GameObject 	bloodEffect;
	public GameObject	dieEffect;
	public LayerMask 	linecastTargetLayer;
	
	/// <summary>
	/// Selects chasing and attacking rather than veering away. It also sets the removal distance
	/// (30 rather than 100) and the removal check interval (2 s rather than 5 s).
	/// </summary>
	public bool 		canAttack;
	/// <summary>
	/// When true, the linecast starts a quarter of the collider's height above its centre, scaled
	/// by smallColliderMultiplier. Otherwise it starts a quarter of the height below the centre.
	/// </summary>
	public bool			isSmall;
	private bool		shouldStopLooking;
	
	public int			maxHealth		= 80;
	public int			rewardValue		= 60;
	public int			smallColliderMultiplier	= 1;
	
	public int			damageValue;
	public int			speed;
	
	public float		runAnimSpeed;
	public float		attackAnimSpeed	= 1.0f;
	/// <summary>
	/// An attack starts within this distance but ends in CheckForAttack only at twice it. With 10,
	/// it starts at 10 or less and ends at 20 or more.
	/// </summary>
	public float		distanceCheckValue	= 10.0f;
	
	/// <summary>
	/// Entry 0 always plays. Entry 1 is chained after it only when the array holds more than one
	/// name.
	/// </summary>
	public string[]		idleAnimName;
	public string		deathAnimName;
	public string		runningAnimName;
	public string		attackAnimName;
	
	public AudioSource	deathSource;
	public AudioSource	attackSource;
	
	private Constants.EnemyState	state;
	private int			typeNumber;
	private int			health;
	private float		inAirTime;
	private bool		isGrounded;
	/// <summary>
	/// Set true by Init and BecomeSafe. CheckForRemoval measures the distance to the player only
	/// while this is false.
	/// </summary>
	private bool		isSafe;
	
	private Rigidbody	myRigidbody;
	private Transform	myTransform;
	
	// Player
	private Transform   playerTransform;
	private Vector3		targetDir;
	
	/// <summary>
	/// Init uses myTransform, which Reset assigns, so Reset must already have run.
	/// </summary>
	void Start () {
		Init();
	}
	
	void OnDestroy() {
		// Stops pending calls such as the CheckForRemoval repeat, the attack ticks and the idle
		// animation chain.
		CancelInvoke();
	}

	void OnCollisionEnter(Collision other) {
		// Touching terrain zeroes inAirTime, which DoPhysics uses to decide when to force a fall.
		if (other.gameObject.CompareTag("Terrain")) {
			isGrounded		= true;
			inAirTime		= 0;
		}
	}
	
	void OnCollisionExit(Collision other) {
		if (other.gameObject.CompareTag("Terrain")) {
			isGrounded		= false;
		}
	}
	
	void Update () {
		// Attack checks run only while Running or Attacking, and steering runs only while not
		// Attacking. Air time and slope alignment run every frame in any state, including Dead.
		if (state == Constants.EnemyState.kEnemyRunning || 
			state == Constants.EnemyState.kEnemyChangingDirection || 
			state == Constants.EnemyState.kEnemyAttacking) {
			if (state == Constants.EnemyState.kEnemyAttacking || 
				state == Constants.EnemyState.kEnemyRunning) {
				if (canAttack) {
					CheckForAttack();	
				}
			}
			if (state != Constants.EnemyState.kEnemyAttacking && 
				GameController.SharedController().CanInteract) {
				CheckInFront();
			}
		}
		UpdateAirTime();
		RotateOnSlope();
	}
	
	void FixedUpdate () {
		DoPhysics();
	}
	
	void CheckForAttack () {
		// Uses two thresholds: the attack begins at distanceCheckValue or less and ends only at
		// twice that, so the enemy does not flicker at the edge.
		float distance	= Vector3.Distance(myTransform.position, playerTransform.position);
		if (distance <= distanceCheckValue) {
			if (state != Constants.EnemyState.kEnemyAttacking) {
				state	= Constants.EnemyState.kEnemyAttacking;
				model.GetComponent<Animation>()[attackAnimName].speed = attackAnimSpeed;
				// Stops the idle animation chain so it cannot cross-fade over the attack clip.
				CancelInvoke("ContinueIdleAnimation");
				model.GetComponent<Animation>().CrossFade(attackAnimName);
				// Cancelling first keeps only one series of ticks running. A clip of 1.2 s gives a
				// first tick at 0.6 s and then one every 0.6 s.
				CancelInvoke("DecreasePlayerHealth");
				float checkTime = model.GetComponent<Animation>().GetClip(attackAnimName).length;
				InvokeRepeating("DecreasePlayerHealth", checkTime / 2.0f, checkTime / 2.0f);
				CheckForPlayerRotation();
				if (attackSource) {
					attackSource.Play();
				}
			}
			
			// Turns toward the player at a rate of twice the frame time while in range.
			targetDir		= (playerTransform.position - myTransform.position).normalized;
			myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 2.0f);
			
		} else {
			// Between distanceCheckValue and twice that, the attack state stays, but the next
			// DecreasePlayerHealth tick fails its own range check and ends it.
			if (state == Constants.EnemyState.kEnemyAttacking && distance >= distanceCheckValue * 2) {
				CancelInvoke("DecreasePlayerHealth");
				BecomeSafe();
			}
		}
	}
	
	void CheckForPlayerRotation () {
		// Asks the player to face this enemy and keeps the returned flag.
		KTPlayer player = playerTransform.GetComponent<KTPlayer>();
		shouldStopLooking	= player.MakeLookAt(this);
	}
	
	/// <summary>
	/// Any failed tick, caused by the player being out of range, the state changing or the player
	/// being unable to take damage, ends the ticks and drops the enemy back to idle.
	/// </summary>
	void DecreasePlayerHealth() {
		float checkDistance		= Vector3.Distance(myTransform.position, playerTransform.position);
		KTPlayer player			= playerTransform.GetComponent<KTPlayer>();
		if (state == Constants.EnemyState.kEnemyAttacking && player.CanTakeDamage() && checkDistance <= distanceCheckValue) {
			// Each tick deals half of damageValue using integer division, so two ticks per clip
			// add up to roughly damageValue. With 25, each tick deals 12.
			GameController.SharedController().ApplyPlayerDamage(damageValue / 2);
			player.TakeDamage();
			CheckForPlayerRotation();
		} else {
			CancelInvoke("DecreasePlayerHealth");
			BecomeSafe();
		}
	}
	
	/// <summary>
	/// Releases the player's look-at. BecomeSafe and Die both call this.
	/// </summary>
	void StopLooking () {
		KTPlayer player			= playerTransform.GetComponent<KTPlayer>();
		player.StopLookAt(this);
	}
	
	void CheckInFront () {
		// Check if there is anything infront of us to determine where to change direction
		RaycastHit hit;
		float addValue		= 0;
		if (isSmall) {
			addValue	= GetComponent<Collider>().bounds.extents.y / 2;
			addValue	*= smallColliderMultiplier;
		} else {
			addValue	= -(GetComponent<Collider>().bounds.extents.y / 2);
		}
		bool hasHit = Physics.Linecast(new Vector3(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.y + addValue, GetComponent<Collider>().bounds.center.z), lineCastEnd.position, out hit);
		if (hasHit) {	
			if (hit.transform.CompareTag("Player") || hit.transform.GetComponent<Enemy>() || hit.transform.CompareTag("Terrain")) {
				if (hit.transform.gameObject != gameObject) {
					if (state != Constants.EnemyState.kEnemyChangingDirection) {
						state	= Constants.EnemyState.kEnemyChangingDirection;
					}
					// Turns at 1000 degrees per second about the up axis, about 16.7 degrees per
					// frame at 60 fps, until the line is clear.
					myTransform.Rotate(Vector3.up * Time.deltaTime * 1000);
				}
			}
		} else {
			// A clear line puts a turning enemy back into Running.
			if (state == Constants.EnemyState.kEnemyChangingDirection) {
				state	= Constants.EnemyState.kEnemyRunning;
			}
		}
	}
	
	/// <summary>
	/// Runs on the repeat started in Init. An enemy that is not safe and is beyond 30 (attackers)
	/// or 100 goes through BecomeSafe, which acts only on Running or Attacking enemies.
	/// </summary>
	void CheckForRemoval () {
		if (!isSafe) {
			float distance	= Vector3.Distance(myTransform.position, playerTransform.position);
			float maxDistanceCheck	= 100.0f;
			if (canAttack) {
				maxDistanceCheck	= 30.0f;
			}
			if (distance > maxDistanceCheck) {
				BecomeSafe();
			}
		}
		
		// Only the upper x and z terrain limits are compared. Crossing either kills the enemy
		// without sound or reward.
		if (myTransform.position.x > GameController.SharedController().maxTerrainXPos ||
			myTransform.position.z > GameController.SharedController().maxTerrainZPos) {
			Die(false);
		}
	}
	
	void UpdateAirTime () {
		if (!isGrounded) {
			inAirTime		+= Time.deltaTime;
		}
	}
	
	bool isPlayerOnLeft () {
		// A negative x in the enemy's local space means the player is on its left.
		if (myTransform.InverseTransformPoint(playerTransform.position).x < 0.0f) {
			return true;
		}
		return false;
	}

	void CalculateInitialDirection () {
		// Attackers keep their current facing, while other enemies take the player's forward
		// direction.
		if (canAttack) {
			targetDir		= myTransform.forward;	
		} else {
			targetDir		= playerTransform.forward;
		}
	}
	
	void CalculateMoveDirection () {
		
		// Steers only when the vertical part of the normalized offset from the player exceeds 0.02
		// in size. Otherwise targetDir is left as it was.
		Vector3 toOther = (myTransform.position - playerTransform.position).normalized;
		
		Vector3 localTarget = myTransform.InverseTransformDirection(myTransform.forward);
		
		if (toOther.y > 0.02f || toOther.y < -0.02f) {
			if (isPlayerOnLeft()) {
				// The local forward is roughly (0,0,1), so the new target is local (±0.4, 0, 1),
				// veering to the side away from the player.
				targetDir	= myTransform.TransformDirection(new Vector3(0.4f, localTarget.y, localTarget.z));
			} else {
				targetDir	= myTransform.TransformDirection(new Vector3(-0.4f, localTarget.y, localTarget.z));
			}
		}
	}
	
	void DoPhysics() {
		// Runs from FixedUpdate, where Time.deltaTime returns the fixed step. Only Running enemies
		// move; Idle enemies only receive the fall handling.
		if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyIdle) {
			if (state == Constants.EnemyState.kEnemyRunning) {
				if (canAttack) {
					// Attackers head straight at the player, with the vertical part removed so
					// they stay level.
					targetDir		= (playerTransform.position - myTransform.position).normalized;
					targetDir.y		= 0.0f;
				} else {
					CalculateMoveDirection();
				}
				myTransform.forward = Vector3.Slerp(myTransform.forward, targetDir, Time.deltaTime * 1);
				
				// With speed 300 and a fixed step of 0.02, the velocity is 6 units per second
				// along the facing.
				myRigidbody.velocity = myTransform.forward * speed * Time.deltaTime;
			}
			
			// After 0.5 s in the air, a Running enemy gets a vertical velocity of minus the size
			// of its z velocity. A z velocity of 6 or -6 gives y of -6. An Idle enemy drops
			// straight at -50.
			if (inAirTime > 0.5f) {
				float fallSpeed	= myRigidbody.velocity.z * 1;
				if (fallSpeed > 0) {
					fallSpeed	*= -1;
				}
				Vector3 fallMove = new Vector3(myRigidbody.velocity.x, fallSpeed, myRigidbody.velocity.z);
				if (state != Constants.EnemyState.kEnemyRunning) {
					fallMove	= new Vector3(0, -50, 0);
				}
				myRigidbody.velocity = fallMove;
			}
		}
	}
	
	void RotateOnSlope() {
		RaycastHit hit;
		// Casts down from the collider centre for the collider's full height and tilts the up axis
		// toward the ground normal.
		Ray checkRay = new Ray(GetComponent<Collider>().bounds.center, Vector3.down);
		if (Physics.Raycast(checkRay, out hit, GetComponent<Collider>().bounds.extents.y * 2)) {
			Quaternion rot			 = Quaternion.FromToRotation (myTransform.up, hit.normal) * myTransform.rotation;
			// Keeps the current z euler angle, so only x and y follow the slope. The blend uses 4
			// × frame time.
			rot.eulerAngles 		= new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, myTransform.eulerAngles.z);
			myTransform.rotation 	= Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 4);
		}
	}
	
	/// <summary>
	/// shouldPlaySound is false for silent deaths such as leaving the terrain. Freezing all
	/// constraints holds the body still.
	/// </summary>
	void Die (bool shouldPlaySound) {
		energyBar.gameObject.SetActive(false);
		state			= Constants.EnemyState.kEnemyDead;
		myRigidbody.velocity	= Vector3.zero;
		myRigidbody.constraints	= RigidbodyConstraints.FreezeAll;
		if (deathSource != null && shouldPlaySound) {
			deathSource.Play();	
		}
		
		// A death clip takes priority. Without one, the dieEffect plays, the collider becomes a
		// trigger, and the renderers are hidden 0.6 s later.
		if (model.GetComponent<Animation>()[deathAnimName] != null) {
			CancelInvoke("ContinueIdleAnimation");
			model.GetComponent<Animation>().CrossFade(deathAnimName);
		} else {
			if (dieEffect != null) {
				GetComponent<Collider>().isTrigger = true;
				// Deactivating first makes an effect that is still active get activated again.
				if (dieEffect.activeSelf) {
					dieEffect.SetActive(false);
				}
				dieEffect.SetActive(true);
				StartCoroutine(TurnOffRenderer());
			}
		}
		// Clears the type tag that Init assigned.
		gameObject.tag	= "Untagged";
		StopLooking();
	}
	
	IEnumerator TurnOffRenderer () {
		yield return new WaitForSeconds(0.6f);
		// Disables the renderers found after the 0.6 s wait. Reset enables them again.
		if (this.gameObject.GetComponentsInChildren<Renderer>().Length > 0) {
			for (int i = 0; i < this.gameObject.GetComponentsInChildren<Renderer>().Length; ++i) {
				this.gameObject.GetComponentsInChildren<Renderer>()[i].enabled = false;
			}
		}
	}
	
	void UpdateStats () {
		// Only a kill through ApplyDamage reaches this, so silent deaths give no kills, currency
		// or health refill.
		Controller.UpdateKills(typeNumber, 1);
		Controller.UpdateCurrency(rewardValue);
		GameController.SharedController().RefillHealth();
		GameController.SharedController().UpdateData(rewardValue, type, extra);
	}
	
	void PlayIdleAnimation() {
		// Forms a loop for as long as the enemy is Free or Idle: entry 0, then entry 1 after entry
		// 0's length, then back here after entry 1's length.
		if (state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle) {
			model.GetComponent<Animation>().CrossFade(idleAnimName[0]);
			if (idleAnimName.Length > 1) {
				CancelInvoke("ContinueIdleAnimation");
				float length = model.GetComponent<Animation>()[idleAnimName[0]].length;
				Invoke("ContinueIdleAnimation", length);
			}
		}
	}
	
	void ContinueIdleAnimation () {
		// The state check ends the chain once the enemy starts running, attacking or dies.
		if (state == Constants.EnemyState.kEnemyFree || state == Constants.EnemyState.kEnemyIdle) {
			model.GetComponent<Animation>().CrossFade(idleAnimName[1]);
			float length = model.GetComponent<Animation>()[idleAnimName[1]].length;
			Invoke("RepeatIdleAnimation", length);
		}
	}
	
	void RepeatIdleAnimation () {
		PlayIdleAnimation();
	}
	
	IEnumerator StopBlood () {
		// Hides the blood effect after one second.
		yield return new WaitForSeconds(1.0f);
		bloodEffect.SetActive(false);	
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		// Draws, in red, the line whose start is a quarter of the collider's height below its
		// centre, ending at lineCastEnd.
		Gizmos.DrawLine(new Vector3(GetComponent<Collider>().bounds.center.x, GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y / 2, GetComponent<Collider>().bounds.center.z), this.lineCastEnd.position);
	}
	
	public void Provoked() {
		// Only an Idle enemy responds. A provoked non-attacker plays attackSource as it starts
		// running.
		if (state == Constants.EnemyState.kEnemyIdle) {
			CalculateInitialDirection();
			state					= Constants.EnemyState.kEnemyRunning;
			CancelInvoke("ContinueIdleAnimation");
			model.GetComponent<Animation>().CrossFade(runningAnimName);
			if (!canAttack && attackSource) {
				attackSource.Play();	
			}
		}
	}
	
	public void Reset() {
		// Must run before Init, because it caches myTransform and myRigidbody. It fetches
		// playerTransform only if none is cached yet.
		shouldStopLooking = false;
		if (model == null) {
			model	= this.gameObject;	
		}
		CancelInvoke();
		if (GameController.SharedController().player != null && playerTransform == null) {
			playerTransform		= GameController.SharedController().player.transform;
		}
		// Free marks the enemy as pooled and available for GetEnemyToAdd.
		state				= Constants.EnemyState.kEnemyFree;
		PlayIdleAnimation();
		health				= maxHealth;
		inAirTime			= 0;
		isGrounded			= true;
		GetComponent<Collider>().isTrigger	= false;
		myTransform			= this.transform;
		myRigidbody			= GetComponent<Rigidbody>();
		
		typeNumber			= GameController.SharedController().GetEnemyTypeNumber(type);
		
		model.GetComponent<Animation>()[runningAnimName].speed	= runAnimSpeed;
		
		// Replaces Die's FreezeAll, letting the body move again while its rotation stays under
		// script control.
		myRigidbody.constraints	= RigidbodyConstraints.FreezeRotation;
		float addValue		= 0;
		if (isSmall) {
			addValue	= (GetComponent<Collider>().bounds.extents.y / 2) * smallColliderMultiplier;
		} else {
			addValue	= -(GetComponent<Collider>().bounds.extents.y / 2);
		}

		// TurnOffRenderer hides every renderer, so every one is shown again.
		for (int i = 0; i < this.gameObject.GetComponentsInChildren<Renderer>().Length; ++i) {
			this.gameObject.GetComponentsInChildren<Renderer>()[i].enabled = true;
		}
		
		// Puts the end point at the same height as the linecast start computed above.
		lineCastEnd.position	= new Vector3(lineCastEnd.position.x, GetComponent<Collider>().bounds.center.y + addValue, lineCastEnd.position.z);
		// The enemy stays inactive and Free until the generator places it.
		this.gameObject.SetActive(false);
	}
	
	// Call this after setting the position from the enemy generator
	public void Init () {
		shouldStopLooking = false;
		if (model == null) {
			model	= this.gameObject;	
		}
		// Starts safe, so CheckForRemoval ignores distance until something clears the flag through
		// IsSafe.
		isSafe				= true;
		myTransform.eulerAngles	= Vector3.zero;
		this.gameObject.tag	= GameController.SharedController().GetEnemyTag(type);
		state				= Constants.EnemyState.kEnemyIdle;
		energyBar.gameObject.SetActive(true);
		energyBar.SetValueMax(maxHealth);
		// Shows whatever health holds, so Reset must have refilled it beforehand.
		energyBar.SetValueCurrent(health);
		EnergyBarToolkit.FilledRenderer3D barRenderer	= this.energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D> ();
		barRenderer.textureBarColor = Color.green;
		int checkInterval = 5;
		if (canAttack) {
			checkInterval = 2;
		}
		// The first check comes after one interval: 2 s for attackers, 5 s for others. Reset's
		// CancelInvoke ends the repeat.
		InvokeRepeating("CheckForRemoval", checkInterval, checkInterval);
	}
	
	public void BecomeSafe () {
		// Acts only on Running or Attacking enemies. A ChangingDirection or Idle enemy is left
		// unchanged.
		if (state == Constants.EnemyState.kEnemyRunning || state == Constants.EnemyState.kEnemyAttacking) {
			isSafe		= true;
			state		= Constants.EnemyState.kEnemyIdle;
			PlayIdleAnimation();
			StopLooking();
		}
	}
	
	public void ApplyDamage(int playerDamage)
	{
		// Damage to a dead enemy is ignored. Health may go below zero.
		if (state != Constants.EnemyState.kEnemyDead) {
			health			-= playerDamage;
			energyBar.SetValueCurrent(health);
			if (health <= 0) {
				// Die runs before UpdateStats, so the enemy is already Dead when rewards are
				// granted.
				Die(true);
				UpdateStats();
			} else if (health <= 35) {
				EnergyBarToolkit.FilledRenderer3D barRenderer	= this.energyBar.gameObject.GetComponent<EnergyBarToolkit.FilledRenderer3D> ();
				if (barRenderer.textureBarColor != Color.red) {
					barRenderer.textureBarColor = Color.red;
				}
			}
		}
	}
	
	/// <summary>
	/// A dead enemy goes back through ReduceEnemies and is deactivated. A living enemy below the
	/// terrain's height dies silently and is returned by a later Remove call.
	/// </summary>
	public void Remove () {
		if (state == Constants.EnemyState.kEnemyDead) {
			GameController.SharedController().ReduceEnemies(this);
			gameObject.SetActive(false);
		} else {
			if (myTransform.position.y < GameController.SharedController().terrain.transform.position.y) {
				Die(false);
			}
		}
	}
	
	public bool CanProvoke () {
		// Only Idle enemies can be provoked.
		if (state == Constants.EnemyState.kEnemyIdle) {
			return true;
		}
		return false;
	}
	
	public bool IsFree() {	
		// Free is the state Reset leaves, meaning the enemy is pooled and not placed.
		if (state == Constants.EnemyState.kEnemyFree) {
			return true;
		}
		return false;
	}
	
	public bool IsSafe {
		get {
			return isSafe;
		} set {
			isSafe	= value;
		}
	}
	
	public Constants.EnemyType Type {
		get {
			return type;
		}
	}
}
