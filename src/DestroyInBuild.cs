/*
 * Destroys its own game object in Awake, whenever it loads.
 */
using UnityEngine;

namespace quicken {
	public class DestroyInBuild : MonoBehaviour {
		private void Awake() {
			Destroy(gameObject);
		}
	}
}
