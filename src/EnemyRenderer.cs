/*
 * Calls the linked Enemy's Remove once no camera renders this object any more.
 */
using UnityEngine;

public class EnemyRenderer : MonoBehaviour {
	
	public Enemy parent;
	
	void OnBecameInvisible() {
		parent.Remove();
	}
}
