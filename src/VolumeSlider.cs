/*
 * A settings slider for one audio channel, picked by volumeType. It reads its starting value from
 * the matching UserSettings field. On each change it writes the value back to that field and to
 * the mixer parameter of the same name, converted to decibels.
 */
using System;
using UnityEngine;

namespace quicken {
    public class VolumeSlider : ASliderSetting {
        [SerializeField]
        private UnityEngine.Audio.AudioMixer mixer;

        public enum VolumeType {
            Master,
            Sfx,
            Music,
            UI
        }

        public VolumeType volumeType;

        protected override float GetDefaultValue() {
            switch (volumeType) {
                case VolumeType.Master:
                    return settings.masterVolume;
                case VolumeType.Sfx:
                    return settings.sfxVolume;
                case VolumeType.Music:
                    return settings.musicVolume;
                case VolumeType.UI:
                    return settings.uiVolume;
                default:
                    throw new InvalidOperationException("Unknown volume property");
            }
        }

        /// <summary>
        /// Only the in-memory settings fields change here; nothing in this class writes them to
        /// PlayerPrefs.
        /// </summary>
        protected override void OnValueChanged(float value) {
            switch (volumeType) {
                case VolumeType.Master:
                    settings.masterVolume = value;
                    // 20·log10 turns linear gain into decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1
                    // gives -20 dB, and 0 gives negative infinity.
                    mixer.SetFloat("masterVolume", Mathf.Log10(value) * 20f);
                    return;
                case VolumeType.Sfx:
                    settings.sfxVolume = value;
                    mixer.SetFloat("sfxVolume", Mathf.Log10(value) * 20f);
                    return;
                case VolumeType.Music:
                    settings.musicVolume = value;
                    mixer.SetFloat("musicVolume", Mathf.Log10(value) * 20f);
                    return;
                case VolumeType.UI:
                    settings.uiVolume = value;
                    mixer.SetFloat("uiVolume", Mathf.Log10(value) * 20f);
                    return;
                default:
                    throw new InvalidOperationException("Unknown volume property");
            }
        }

        protected override void UpdateTexts(float value = 0) {
            // Floors to a whole percent, e.g. 0.756 shows 75.
            var percentage = Mathf.FloorToInt(value * 100);
            valueText.text = percentage.ToString("F0");
        }
    }
}
