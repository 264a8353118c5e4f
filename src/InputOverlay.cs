/*
 * Each frame, reads the player's input state and lights each key image white while its input is
 * active, dim otherwise. Movement axes go by their sign, so one axis lights one of two images, or
 * neither at zero. The weapons array needs seven entries, one per weapon key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class InputOverlay : MonoBehaviour {
		[SerializeField]
		private Image left;
		[SerializeField]
		private Image right;
		[SerializeField]
		private Image forward;
		[SerializeField]
		private Image backward;

		[SerializeField]
		private Image sprint;
		[SerializeField]
		private Image jump;
		[SerializeField]
		private Image shoot;
		[SerializeField]
		private Image weapon_next;
		[SerializeField]
		private Image weapon_prev;

		[SerializeField]
		private Image[] weapons;

		private FPSInputState input => ServiceLocator.Get<PlayerInputProvider>().state;

		private void Update() {
			left.color = GetColor(input.strafe < 0);
			right.color = GetColor(input.strafe > 0);
			forward.color = GetColor(input.walk > 0);
			backward.color = GetColor(input.walk < 0);
			sprint.color = GetColor(input.sprint);
			jump.color = GetColor(input.jump);
			shoot.color = GetColor(input.shoot);
			weapon_next.color = GetColor(input.weapon_next);
			weapon_prev.color = GetColor(input.weapon_prev);

			weapons[0].color = GetColor(input.weapon_1);
			weapons[1].color = GetColor(input.weapon_2);
			weapons[2].color = GetColor(input.weapon_3);
			weapons[3].color = GetColor(input.weapon_4);
			weapons[4].color = GetColor(input.weapon_5);
			weapons[5].color = GetColor(input.weapon_6);
			weapons[6].color = GetColor(input.weapon_7);
		}

		private Color GetColor(bool state) {
			if (!state) {
				// Inactive keys stay faintly visible as 20% black rather than being hidden.
				return new Color(0, 0, 0, 0.2f);
			}

			return Color.white;
		}
	}
}
