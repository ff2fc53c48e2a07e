using UnityEngine;
using System.Collections;

/// <summary>
/// The player's dinosaur: moved by the joystick or keys, it bites what is in front of it and turns
/// to the enemy that bites it.
/// </summary>
public class KTPlayer : MonoBehaviour {
	public AudioSource attackSource;
	public AudioSource damageSource;
	public AudioSource roarSource;

	public string idleAnimName = "idle";
	public string walkAnimName = "walk";
	public string runAnimName = "run";
	public string attackAnimName = "attack";
	public string damageAnimName = "hurt";
	public string deathAnimName = "death";

	/// <summary>
	/// Walking and running paces are these parts of Controller.GetSpeed(), in units per second.
	/// </summary>
	public float walkPace = 0.1f;
	public float runPace = 0.25f;
	/// <summary>
	/// Degrees per second at a full sideways push.
	/// </summary>
	public float turnSpeed = 90.0f;
	public float attackDistance = 10.0f;

	private Constants.PlayerState state = Constants.PlayerState.kPlayerIdle;
	private Vector2 direction;
	private bool isAttacking;
	private bool isSafe;
	private bool isCameraRotationComplete;
	private Enemy lookAtEnemy;
	private Animation anim;
	private Rigidbody myRigidbody;

	void Awake() {
		anim = GetComponent<Animation>();
		myRigidbody = GetComponent<Rigidbody>();
	}

	void FixedUpdate() {
		if (state == Constants.PlayerState.kPlayerDead) {
			return;
		}
		transform.Rotate(Vector3.up * direction.x * turnSpeed * Time.deltaTime);
		float pace = Controller.GetSpeed() * (state == Constants.PlayerState.kPlayerRunning ? runPace : walkPace);
		Vector3 velocity = transform.forward * direction.y * pace;
		velocity.y = myRigidbody.velocity.y;
		myRigidbody.velocity = velocity;

		// Standing still, it turns to the enemy that bites it.
		if (lookAtEnemy != null && state == Constants.PlayerState.kPlayerIdle) {
			Vector3 toEnemy = lookAtEnemy.transform.position - transform.position;
			toEnemy.y = 0;
			transform.forward = Vector3.Slerp(transform.forward, toEnemy.normalized, Time.deltaTime * 5);
		}
	}

	/// <summary>
	/// direction.x turns it and direction.y moves it along its forward; kPlayerIdle with
	/// Vector2.zero stops it.
	/// </summary>
	public void Move(Vector2 moveDirection, Constants.PlayerState newState) {
		if (state == Constants.PlayerState.kPlayerDead) {
			return;
		}
		direction = moveDirection;
		state = newState;
		if (!isAttacking) {
			PlayStateAnimation();
		}
	}

	void PlayStateAnimation() {
		string clip = idleAnimName;
		if (state == Constants.PlayerState.kPlayerWalking) {
			clip = walkAnimName;
		} else if (state == Constants.PlayerState.kPlayerRunning) {
			clip = runAnimName;
		}
		anim.CrossFade(clip);
	}

	/// <summary>
	/// Bites every enemy within reach in front of it; the next bite waits for the clip to end.
	/// </summary>
	public void Attack() {
		if (state == Constants.PlayerState.kPlayerDead || isAttacking) {
			return;
		}
		isAttacking = true;
		anim.CrossFade(attackAnimName);
		attackSource.Play();
		Enemy[] enemies = FindObjectsOfType<Enemy>();
		for (int i = 0; i < enemies.Length; i++) {
			Enemy enemy = enemies[i];
			Vector3 toEnemy = enemy.transform.position - transform.position;
			toEnemy.y = 0;
			// Enemy.Die clears the tag, so the dead are left alone.
			if (enemy.CompareTag(GameController.SharedController().GetEnemyTag(enemy.Type)) &&
				toEnemy.magnitude <= attackDistance && Vector3.Dot(transform.forward, toEnemy.normalized) > 0.5f) {
				enemy.ApplyDamage(Controller.GetStrength());
			}
		}
		Invoke("AttackEnded", anim[attackAnimName].length);
	}

	void AttackEnded() {
		isAttacking = false;
		PlayStateAnimation();
	}

	/// <summary>
	/// Takes the enemy as the one to face unless it already faces another; returns whether it did.
	/// </summary>
	public bool MakeLookAt(Enemy enemy) {
		if (lookAtEnemy == null) {
			lookAtEnemy = enemy;
		}
		return lookAtEnemy == enemy;
	}

	public void StopLookAt(Enemy enemy) {
		if (lookAtEnemy == enemy) {
			lookAtEnemy = null;
		}
	}

	public bool CanTakeDamage() {
		return state != Constants.PlayerState.kPlayerDead && !isSafe;
	}

	public void TakeDamage() {
		if (state == Constants.PlayerState.kPlayerDead) {
			return;
		}
		if (!isAttacking) {
			anim.CrossFade(damageAnimName);
		}
		damageSource.Play();
	}

	public void Die() {
		state = Constants.PlayerState.kPlayerDead;
		direction = Vector2.zero;
		myRigidbody.velocity = Vector3.zero;
		CancelInvoke();
		anim.CrossFade(deathAnimName);
	}

	/// <summary>
	/// Stops it where it stands; made safe, it takes no more damage.
	/// </summary>
	public void BecomeIdle(bool safe) {
		Move(Vector2.zero, Constants.PlayerState.kPlayerIdle);
		myRigidbody.velocity = Vector3.zero;
		isSafe = safe;
	}

	public void CameraRotationComplete() {
		isCameraRotationComplete = true;
	}

	/// <summary>
	/// The roar waits for the camera's starting glide to end.
	/// </summary>
	public IEnumerator PlayStartingSound() {
		while (!isCameraRotationComplete) {
			yield return null;
		}
		roarSource.Play();
	}
}
