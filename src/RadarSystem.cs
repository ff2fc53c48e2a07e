using UnityEngine;

/// <summary>
/// On the player, enabled by GameController.EnableComps: every frame of play it provokes the idle
/// enemies within range, so beasts chase and bite and people run, and it reports a Trex mate it
/// finds.
/// </summary>
public class RadarSystem : MonoBehaviour {
	public float range = 60.0f;

	void Update() {
		GameController controller = GameController.SharedController();
		// Nothing is provoked before play starts (an adventure waits for Play), while paused or
		// after the end.
		if (!controller.CanInteract) {
			return;
		}
		Enemy[] enemies = FindObjectsOfType<Enemy>();
		for (int i = 0; i < enemies.Length; i++) {
			Enemy enemy = enemies[i];
			if (Vector3.Distance(enemy.transform.position, transform.position) > range) {
				continue;
			}
			if (enemy.CanProvoke()) {
				enemy.IsSafe = false;
				enemy.Provoked();
			}
			if (enemy.extra == Constants.ExtraType.kExtraTrexMate) {
				controller.CheckForMateAdventure();
			}
		}
	}
}
