using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace quicken
{
    /// <summary>
    /// generic slider setting prefab
    /// </summary>
    public abstract class ASliderSetting : MonoBehaviour
    {
        protected UserSettings settings => ServiceLocator.Get<UserSettings>();

        /// <summary>
        /// the slider for this setting
        /// </summary>
        protected Slider slider;

        /// <summary>
        /// optional. slider value is shown numeric after updates
        /// </summary>
        [SerializeField] protected TMP_Text valueText;

        /// <summary>
        /// get the default value for this setting
        /// </summary>
        /// <returns>the default value for this setting</returns>
        protected abstract float GetDefaultValue();

        /// <summary>
        /// Called when the slider value changes
        /// </summary>
        /// <param name="value">the new value</param>
        protected abstract void OnValueChanged(float value);
        
        void Awake()
        {
            slider = GetComponentInChildren<Slider>();
        }

        void Start()
        {
            // The value is set without a notification, so the setting is not written back on
            // start.
            slider.SetValueWithoutNotify(GetDefaultValue());
            UpdateTexts(slider.value);
        }

        /// <summary>
        /// update text values to match slider value
        /// </summary>
        /// <param name="value">value, not used</param>
        protected virtual void UpdateTexts(float value = 0)
        {
            if (valueText != null)
            {
                valueText.text = slider.value.ToString("0.00");
            }
        }

        void OnEnable()
        {
            // Listeners live only while the object is enabled. Changes made while it is disabled
            // are not seen.
            slider.onValueChanged.AddListener(OnValueChanged);
            slider.onValueChanged.AddListener(UpdateTexts);
        }

        void OnDisable()
        {
            slider.onValueChanged.RemoveListener(OnValueChanged);
            slider.onValueChanged.RemoveListener(UpdateTexts);
        }

        void OnDestroy()
        {
            // Settings are saved once, when the slider is destroyed, not on each change.
            settings.Save();
        }
    }
}
