/*
 * Debug readout of the hero's movement state, written every physics step into child record rows in
 * hierarchy order. It keeps running maxima of speed and altitude, and the T key sets them back to
 * zero. With no hero or no controller the step returns early, and the rows keep their last text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class DebugMeter : MonoBehaviour {
		/// <summary>
		/// Needs at least 18 record children, since indexes 0 to 17 are written on each step.
		/// </summary>
		private DebugMeterRecord[] records;

		private float maxvsum;
		private float maxvxz;
		private float maxvy;
		private float maxalt;

		private void Awake() {
			records = GetComponentsInChildren<DebugMeterRecord>();
		}

		private void FixedUpdate() {
			var hero = ServiceLocator.Get<CritterManager>().hero;
			var fps = hero?.fps;

			// The bool test on fps also covers a null hero, because hero?.fps yields null in that
			// case.
			if (!fps) {
				return;
			}			

			float strafe = fps.input.strafe;
			float walk = fps.input.walk;
			float vsum = fps.velocity.magnitude;
			// Scaling by (1,0,1) drops the vertical part. Velocity (3,4,0) gives 3 here, 4 for vy
			// and 5 for vsum.
			float vxz = Vector3.Scale(fps.velocity, new Vector3(1, 0, 1)).magnitude;
			// This is a magnitude, so rising and falling both read as positive.
			float vy = Vector3.Scale(fps.velocity, Vector3.up).magnitude;
			float alt = fps.altitude;
			float momentum = fps.momentum;
			bool grounded = fps.isGrounded;
			bool wallinfront = fps.isWallNearbyInFront;
			bool climbing = fps.isClimbing;
			bool sliding = fps.isSliding;
			bool wallnearby = fps.isWallNearby;
			bool canwalljump = fps.canWalljump;
			bool wallrunning = fps.isWallrunning;

			maxvsum = Mathf.Max(maxvsum, vsum);
			maxvxz = Mathf.Max(maxvxz, vxz);
			maxvy = Mathf.Max(maxvy, vy);
			maxalt = Mathf.Max(maxalt, alt);

			records[0].Set("input strafe", strafe.ToString("F2"));
			records[1].Set("input walk", walk.ToString("F2"));
			records[2].Set("velocity sum", vsum.ToString("F2"));
			records[3].Set("velocity xz", vxz.ToString("F2"));
			records[4].Set("velocity y", vy.ToString("F2"));
			records[5].Set("altitude", alt.ToString("F2"));
			records[6].Set("momentum", momentum.ToString("F2"));
			records[7].Set("max velocity sum", maxvsum.ToString("F2"));
			records[8].Set("max velocity xz", maxvxz.ToString("F2"));
			records[9].Set("max velocity y", maxvy.ToString("F2"));
			records[10].Set("max altitude", maxalt.ToString("F2"));
			// Flag rows have no key and a blank value while the flag is off, so only the active
			// states show text.
			records[11].Set(string.Empty, grounded ? "grounded" : string.Empty);
			records[12].Set(string.Empty, wallinfront ? "wall in front" : string.Empty);
			records[13].Set(string.Empty, wallnearby ? "wall on side" : string.Empty);
			records[14].Set(string.Empty, climbing ? "climb" : string.Empty);
			records[15].Set(string.Empty, sliding ? "slide" : string.Empty);
			records[16].Set(string.Empty, canwalljump ? "walljump" : string.Empty);
			records[17].Set(string.Empty, wallrunning ? "wallrun" : string.Empty);
		}

		private void Update() {
			if(Input.GetKeyDown(KeyCode.T)) {
				maxvsum = 0;
				maxvxz = 0;
				maxvy = 0;
				maxalt = 0;
			}
		}
	}
}
