/*
 * Attached to UI elements to announce hover, press and drag start through static events. Each
 * event passes the handler, so listeners can read its Sound fields. Pointer click and keyboard
 * submit both raise onPress, and the selection flag follows both pointer hover and navigation
 * focus.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace quicken {
	/// <summary>
	/// Handles UI sounds.
	/// </summary>
	public class UIAudioHandler : MonoBehaviour,
		IPointerEnterHandler,
		IPointerExitHandler,
		IPointerClickHandler,
		ISelectHandler, IDeselectHandler, ISubmitHandler,
		IBeginDragHandler, IDragHandler, IEndDragHandler {

		public static event Action<UIAudioHandler> onHover;
		public static event Action<UIAudioHandler> onBeginDrag;
		public static event Action<UIAudioHandler> onPress;

		/// <summary>
		/// Pointer exit clears this flag even while navigation focus remains on the element.
		/// </summary>
		public bool selected;
		public bool isDragging;

		public Sound hoverAudio;
		public Sound dragAudio;
		public Sound pressAudio;

		public void Select(bool selected) {
			this.selected = selected;
		}

		public void OnPointerEnter(PointerEventData eventData) {
			Select(true);
			onHover?.Invoke(this);
		}

		public void OnPointerExit(PointerEventData eventData) {
			Select(false);
		}

		public void OnPointerClick(PointerEventData eventData) {
			onPress?.Invoke(this);
		}

		public void OnSelect(BaseEventData eventData) {
			Select(true);
		}

		public void OnDeselect(BaseEventData eventData) {
			Select(false);
		}

		public void OnSubmit(BaseEventData eventData) {
			onPress?.Invoke(this);
		}

		/// <summary>
		/// The event fires before isDragging is set, so listeners still see false.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData) {
			onBeginDrag?.Invoke(this);
			isDragging = true;
		}

		public void OnDrag(PointerEventData eventData) {
		}

		public void OnEndDrag(PointerEventData eventData) {
			isDragging = false;
		}
	}
}
