/*
 * Each time Start runs, the saved rain counter is read and then raised. A read count of 5, 10, 15
 * and so on turns on one random rain effect.
 */
using UnityEngine;

public class EffectsHandler : MonoBehaviour {

	public GameObject[] rainEffects;
	
	void Start () {
		PlaceRain ();
	}
	
	void PlaceRain() {
		int num = Controller.GetRainCount();
		Controller.SetRainCount();

		if (num % 5 == 0 && num > 1) {
			GameObject obj = rainEffects[Random.Range(0,rainEffects.Length)];
			obj.SetActive(true);
		}
	}
}
