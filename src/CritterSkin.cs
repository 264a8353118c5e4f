/*
 * Keeps the skin's whole hierarchy on the Hero or Monster layer to match its parent critter. It
 * reacts to a control change on any critter and re-checks its own critter each time.
 */
using UnityEngine;

namespace quicken
{
	public class CritterSkin : MonoBehaviour
	{
		private Critter critter;

		private void Awake()
		{
			critter = GetComponentInParent<Critter>();
		}

		private void OnEnable()
		{
			Critter.onControllerChanged += OnControllerChanged;
		}

		private void OnDisable()
		{
			Critter.onControllerChanged -= OnControllerChanged;
		}

		private void OnControllerChanged(Critter obj)
		{
			if (critter) gameObject.SetLayerRecursively(critter.isHero ? CollisionLayer.Hero : CollisionLayer.Monster);
		}
	}
}
