// Stand-in for Unity UI (UnityEngine.UI: Image, Slider, Toggle), written to run the game's scripts without the real package.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        static Material defaultMaterial;
        Material m_Material;
        float m_FillAmount = 1f;

        public Color color { get; set; } = Color.white;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                    EngineLoop.onReset += ClearDefault;
                }
                return defaultMaterial;
            }
            set => m_Material = value;
        }

        static void ClearDefault() { EngineLoop.onReset -= ClearDefault; defaultMaterial = null; }
    }

    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_Value, m_MinValue = 0f, m_MaxValue = 1f;
        bool m_WholeNumbers;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => m_IsOn; set { if (value == m_IsOn) return; m_IsOn = value; onValueChanged.Invoke(value); } }

        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;

        /// <summary>
        /// Every click or submit flips the value in this stub. Unity's Toggle ignores clicks other
        /// than the left button, and does nothing while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
        public void OnSubmit(BaseEventData eventData) => isOn = !isOn;
    }
}
