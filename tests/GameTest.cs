using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, from cleared preferences and fresh static
/// state, and plays it through the example's commands.
/// </summary>
public abstract class GameTest {
	readonly StringWriter output = new StringWriter();

	protected GameTest() {
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		Engine.Reset();
		foreach (Type type in new Type[] { typeof(Controller), typeof(AdManager), typeof(Heyzap.HZInterstitialAd), typeof(Heyzap.HZIncentivizedAd) }) {
			type.TypeInitializer.Invoke(null, null);
		}
		UnityEngine.Random.InitState(7);
	}

	protected static void Do(params string[] commands) {
		foreach (string command in commands) {
			Program.Execute(command);
		}
	}

	protected int Printed(string text) {
		return Regex.Matches(output.ToString(), Regex.Escape(text)).Count;
	}

	protected static T Find<T>(string name) where T : Component {
		foreach (T found in UnityEngine.Object.FindObjectsOfType<T>()) {
			if (found.name == name) {
				return found;
			}
		}
		return null;
	}

	protected static string Label(string name) {
		UILabel label = Find<UILabel>(name);
		return label == null ? null : label.text;
	}

	protected static GameController Game { get { return GameController.SharedController(); } }
	protected static KTPlayer Player { get { return Game.player; } }
	protected static KTSlider Stamina { get { return Game.staminaSlider; } }
	protected static Enemy[] Enemies { get { return UnityEngine.Object.FindObjectsOfType<Enemy>(); } }

	protected static bool IsAlive(Enemy enemy) {
		return enemy.energyBar.gameObject.activeSelf;
	}

	protected static float Distance(Enemy enemy) {
		return Vector3.Distance(enemy.transform.position, Player.transform.position);
	}

	/// <summary>
	/// Plays with the joystick: turns on what bites, else chases the nearest living enemy of the type,
	/// and bites what is in reach in front, until the round ends or the time is up.
	/// </summary>
	protected static void Hunt(Constants.EnemyType type, float seconds) {
		for (float time = 0; time < seconds && Game.CanInteract; time += 0.2f) {
			Enemy target = null;
			float best = float.MaxValue;
			foreach (Enemy enemy in Enemies) {
				float score = enemy.canAttack && Distance(enemy) < 6 ? Distance(enemy) - 100 : enemy.Type == type ? Distance(enemy) : float.MaxValue;
				if (IsAlive(enemy) && score < best) {
					target = enemy;
					best = score;
				}
			}
			if (target == null) {
				Do("release", "wait 0.2");
				continue;
			}
			Vector3 toTarget = target.transform.position - Player.transform.position;
			toTarget.y = 0;
			float angle = Vector3.Angle(Player.transform.forward, toTarget);
			float x = Math.Min(1, angle / 30) * (Vector3.Cross(Player.transform.forward, toTarget).y < 0 ? -1 : 1);
			float y = toTarget.magnitude < 8 ? 0 : angle < 45 ? 1 : 0.3f;
			if (toTarget.magnitude < 8 && angle < 40) {
				Do("click AttackClicked");
			}
			Do(string.Format(CultureInfo.InvariantCulture, "joystick {0} {1}", x, y), "wait 0.2");
		}
		Do("release");
	}
}
