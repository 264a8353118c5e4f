/*
 * Row of child dot images showing a count out of a cap. Dots with an index below cap are shown,
 * and those below value are lit. Set applies both at once, while DOSetValue builds a sequence that
 * recolors the dots one by one toward a clamped target.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	public class DotCounter : MonoBehaviour {
		private Image[] images;

		private Color activeColor = Color.white;
		private Color inactiveColor = Color.black.Alpha(0.25f);

		[SerializeField]
		private int cap;
		[SerializeField]
		private int value;

		private void Awake() {
			images = GetComponentsInChildren<Image>();

			SetValue(0);
		}

		public void SetCap(int cap) {
			Set(value, cap);
		}

		public void SetValue(int value) {
			Set(value, cap);
		}

		/// <summary>
		/// Dots beyond the number of child images are ignored.
		/// </summary>
		public void Set(int value, int cap) {
			for (int i = 0; i < images.Length; i++) {
				var dotColor = i < value ? activeColor : inactiveColor;

				images[i].gameObject.SetActive(i < cap);
				images[i].color = dotColor;
			}

			this.cap = cap;
			this.value = value;
		}

		public Tween DOSetValue(int value, float duration) {
			// Clamping against the stored cap keeps every index inside the visible dots.
			value = Mathf.Clamp(value, 0, cap);
            
            var delta = value - this.value;
            var sequence = DOTween.Sequence();
            
			if(delta < 0) {
                for (int i = this.value - 1; i >= value; i--) {
                    var dotColor = i < value ? activeColor : inactiveColor;
                    sequence.Append(images[i].DOColor(dotColor, duration));
                }				
			}
			else {
				for (int i = this.value; i < value; i++) {
					var dotColor = i < value ? activeColor : inactiveColor;
					// The scale is reset so each punch starts from normal size.
					images[i].transform.localScale = Vector3.one;
					sequence.Append(images[i].DOColor(dotColor, duration));
                    sequence.Join(images[i].transform.DOPunchScale(Vector3.one * 1.2f, 0.5f, 5));
				}
			}
   
            // Going from 1 to 4 appends three steps at timeScale 3, so the sequence takes about
            // one step's duration.
            sequence.timeScale = Mathf.Abs(delta); // speed things up if it moves a lot!

            // The value is stored at once, before the tween plays, so the next call starts from
            // the target.
            this.value = value;

			return sequence;
		}
	}
}
