using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the game: registers the two scenes, loads MenuScene, then reads one
/// command a line from standard input, delivering clicks as NGUI does and joystick messages as
/// EasyTouch does, and prints what a player would see after each. On quit it saves PlayerPrefs.
/// </summary>
public static class Program {
	static bool isJoystickHeld;
	static bool isDragging;

	public static void Main(string[] args) {
		Start(args.Length > 0 && args[0] == "Android");
		string line;
		while ((line = Console.ReadLine()) != null) {
			Execute(line);
			Console.Write(Screen());
		}
		PlayerPrefs.Save();
	}

	public static void Start(bool isAndroid) {
		isJoystickHeld = false;
		isDragging = false;
		Application.platform = isAndroid ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Engine.AddScene("MenuScene", Scenes.BuildMenuScene);
		Engine.AddScene("GameScene", Scenes.BuildGameScene);
		Application.LoadLevel("MenuScene");
		Engine.Run(0);
	}

	public static void Execute(string line) {
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.Length > 0 ? words[0] : string.Empty) {
			case "click":
				Click(words[1], words.Length > 2 ? words[2] : words[1]);
				break;
			case "wait":
				Engine.Run(Number(words[1]));
				if (isDragging) {
					isDragging = false;
					Input.SetMouseButton(false);
					Input.SetAxis("Mouse X", 0);
				}
				break;
			case "joystick":
				MovingJoystick move = new MovingJoystick();
				move.joystickValue = new Vector2(Number(words[1]), Number(words[2]));
				move.joystickAxis = move.joystickValue;
				GameController.SharedController().gameObject.SendMessage(isJoystickHeld ? "On_JoystickMove" : "On_JoystickMoveStart", move);
				isJoystickHeld = true;
				break;
			case "release":
				GameController.SharedController().gameObject.SendMessage("On_JoystickMoveEnd", new MovingJoystick());
				isJoystickHeld = false;
				break;
			case "keys":
				Input.SetAxis("Horizontal", Number(words[1]));
				Input.SetAxis("Vertical", Number(words[2]));
				break;
			case "drag":
				isDragging = true;
				Input.SetMouseButton(true);
				Input.SetAxis("Mouse X", Number(words[1]));
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				return;
			}
			Engine.Run(0);
		} catch (Exception e) {
			if (e is TargetInvocationException) {
				e = e.InnerException;
			}
			Console.WriteLine("cannot do \"" + line + "\": " + e.GetType().Name + ": " + e.Message);
		}
	}

	static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static T Find<T>() where T : Component {
		T[] found = UnityEngine.Object.FindObjectsOfType<T>();
		return found.Length > 0 ? found[0] : null;
	}

	/// <summary>
	/// As NGUI does: UIButton.current is the named button, and the handler's public method of that
	/// name is called. A button that is not there, not active or disabled does nothing.
	/// </summary>
	static void Click(string method, string buttonName) {
		UIButton button = null;
		foreach (UIButton b in UnityEngine.Object.FindObjectsOfType<UIButton>()) {
			if (b.name == buttonName && (button == null || !button.isEnabled)) {
				button = b;
			}
		}
		if (button == null || !button.isEnabled) {
			Console.WriteLine("button " + buttonName + (button == null ? " is not active" : " is disabled") + ": nothing happens");
			return;
		}
		Component handler = Find<MenuClickHandler>();
		if (handler == null) {
			handler = Find<GameplayClickHandler>();
		}
		MethodInfo handlerMethod = handler.GetType().GetMethod(method);
		if (handlerMethod == null) {
			Console.WriteLine(handler.GetType().Name + " has no " + method);
			return;
		}
		UIButton.current = button;
		handlerMethod.Invoke(handler, null);
	}

	/// <summary>
	/// The scene, the text of the active labels, the active buttons and sprites, any rain that is
	/// on, the player, the main camera and each active enemy with its distance from the player.
	/// </summary>
	public static string Screen() {
		StringBuilder screen = new StringBuilder();
		screen.AppendLine("scene " + Application.loadedLevelName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>()) {
			screen.AppendLine("label " + label.name + ": " + label.text);
		}
		screen.Append("buttons:");
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>()) {
			screen.Append(" " + button.name + (button.isEnabled ? string.Empty : "(disabled)"));
		}
		screen.AppendLine();
		foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>()) {
			screen.AppendLine("sprite " + sprite.name + ": " + sprite.spriteName);
		}
		EffectsHandler effects = Find<EffectsHandler>();
		if (effects != null) {
			foreach (GameObject rain in effects.rainEffects) {
				if (rain.activeSelf) {
					screen.AppendLine("rain " + rain.name);
				}
			}
		}
		KTPlayer player = Find<KTPlayer>();
		KTSlider stamina = Find<KTSlider>();
		if (player != null) {
			screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "player at {0} facing {1:F0}, clip {2}, stamina {3:F1} of {4}",
				player.transform.position, player.transform.eulerAngles.y, player.GetComponent<Animation>().current, stamina.Value, stamina.MaxValue));
		}
		if (Camera.main != null) {
			screen.AppendLine("camera at " + Camera.main.transform.position);
		}
		foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>()) {
			string health = enemy.energyBar.gameObject.activeSelf ? "health " + enemy.energyBar.valueCurrent + " of " + enemy.energyBar.valueMax : "dead";
			screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "enemy {0} at {1}, {2:F1} away, {3}", enemy.Type.ToString().Substring(6),
				enemy.transform.position, Vector3.Distance(enemy.transform.position, player.transform.position), health));
		}
		return screen.ToString();
	}
}
