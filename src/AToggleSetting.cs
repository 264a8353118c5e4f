/*
 * Base for a settings toggle whose subclasses supply the stored value and the change handler. It
 * uses the first Toggle found in its children, listens to it only while enabled, and saves the
 * user settings when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
	/// <summary>
	/// Attach this to the gameObject that contains a Toggle Component.
	/// </summary>
	public abstract class AToggleSetting : MonoBehaviour {
		private Toggle toggle;

		protected abstract bool GetDefaultValue();
		protected abstract void OnValueChanged(bool value);

		protected UserSettings settings => ServiceLocator.Get<UserSettings>();

		private void Awake() {
			toggle = GetComponentInChildren<Toggle>();
		}

		private void Start() {
			// Filling without notify keeps the initial value from reaching OnValueChanged and
			// being written back to settings.
			toggle.SetIsOnWithoutNotify(GetDefaultValue());
		}

		private void OnEnable() {
			toggle.onValueChanged.AddListener(OnValueChanged);
		}

		private void OnDisable() {
			toggle.onValueChanged.RemoveListener(OnValueChanged);
		}

		private void OnDestroy() {
			settings.Save();
		}
	}
}
