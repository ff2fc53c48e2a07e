// Stand-in for Unity's standard-asset SmoothFollow camera script (cannot be had here): while
// enabled it keeps its camera behind and above the target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;

	void LateUpdate() {
		if (target) {
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.LookAt(target);
		}
	}
}
