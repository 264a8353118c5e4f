using UnityEngine;
using UnityEngine.EventSystems;

namespace quicken {
	/// <summary>
	/// Used for UI buttons.
	/// </summary>
	public abstract class GenericButton : MonoBehaviour, 
		IPointerEnterHandler,
		IPointerExitHandler,
		IPointerClickHandler, 
		ISelectHandler, IDeselectHandler, ISubmitHandler {

		/// <summary>
		/// Tracks pointer hover or keyboard selection; Submit does not read it.
		/// </summary>
		private bool selected;

		/// <summary>
		/// Called when button should be submitted (both from click or keyboard).
		/// </summary>
		protected abstract void Submit();

		/// <summary>
		/// Called by both pointer enter or exit and select or deselect, so mouse and keyboard focus
		/// share one flag.
		/// </summary>
		public void Select(bool selected) {
			this.selected = selected;
		}

		public void OnPointerEnter(PointerEventData eventData) {
			Select(true);
		}

		public void OnPointerExit(PointerEventData eventData) {
			Select(false);
		}

		/// <summary>
		/// Click and keyboard submit both route to Submit, so subclasses handle one entry point.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			Submit();
		}

		public void OnSelect(BaseEventData eventData) {
			Select(true);
		}

		public void OnDeselect(BaseEventData eventData) {
			Select(false);
		}

		public void OnSubmit(BaseEventData eventData) {
			Submit();
		}
	}
}
