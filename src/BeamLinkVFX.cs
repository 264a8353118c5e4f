/*
 * Each frame keeps the sibling BeamVFX stretched to the target rigidbody, or hides the beam once
 * no target is set or it is destroyed.
 */
using UnityEngine;

namespace quicken
{
	[RequireComponent(typeof(BeamVFX))]
	public class BeamLinkVFX : MonoBehaviour
	{
		private BeamVFX beamVFX;
		private Rigidbody target;

		private void Awake()
		{
			beamVFX = GetComponent<BeamVFX>();
		}

		public void SetTarget(Rigidbody target)
		{
			this.target = target;
		}

		private void Update()
		{
			if(target)
				beamVFX.Redraw(target.transform.position + target.centerOfMass);
			else
				beamVFX.Clear();
		}
	}
}
