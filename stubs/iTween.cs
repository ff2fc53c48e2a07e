// Stand-in for the iTween plug-in (cannot be had here): MoveTo and RotateTo, linear over "time", in
// local space with "islocal", then "onComplete" is sent to "onCompleteTarget". As in iTween, each
// tween is a component on the moving object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		linear
	}

	private Hashtable args;
	private bool isRotation;
	private bool isLocal;
	private Vector3 from;
	private float elapsed;

	public static Hashtable Hash(params object[] pairs) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) {
			hash[pairs[i]] = pairs[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Begin(target, args, false); }
	public static void RotateTo(GameObject target, Hashtable args) { Begin(target, args, true); }

	static void Begin(GameObject target, Hashtable args, bool isRotation) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.isRotation = isRotation;
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.from = tween.Current();
	}

	Vector3 Current() {
		if (isRotation) {
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		}
		return isLocal ? transform.localPosition : transform.position;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / (float)args["time"]);
		Vector3 to = new Vector3((float)args["x"], (float)args["y"], (float)args["z"]);
		if (isRotation) {
			Quaternion rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), t);
			if (isLocal) {
				transform.localRotation = rotation;
			} else {
				transform.rotation = rotation;
			}
		} else if (isLocal) {
			transform.localPosition = Vector3.Lerp(from, to, t);
		} else {
			transform.position = Vector3.Lerp(from, to, t);
		}
		if (t >= 1) {
			Destroy(this);
			if (args.ContainsKey("onComplete")) {
				((GameObject)args["onCompleteTarget"]).SendMessage((string)args["onComplete"]);
			}
		}
	}
}
