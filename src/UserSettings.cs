/*
 * Keeps player settings in PlayerPrefs and copies them into public fields. Construction loads
 * them, and if the stored version differs from currentVersion, Clear writes the defaults and loads
 * again. Callers change the fields and call Save to write them back.
 */
using UnityEngine;

namespace quicken {
    public class UserSettings : IService {   
        private class Key {
            public const string version = "version";
            public const string lookspeed = "lookspeed";
            public const string fov = "fov";
            public const string mouseY = "isMouseYInverted";
            public const string masterVolume = "masterVolume";
            public const string musicVolume = "musicVolume";
            public const string sfxVolume = "sfxVolume";
            public const string uiVolume = "uiVolume";
        }

        /// <summary>
        /// Raising this resets every stored setting to its default on the next construction.
        /// </summary>
        private const int currentVersion = 4;

        public int version;
        public float lookspeed;
        public float fov;
        public bool isMouseYInverted;
        public float masterVolume;
        public float sfxVolume;
        public float musicVolume;
        public float uiVolume;

        public UserSettings() {
            Load();
            // A missing version key reads as 0, so a first run also takes this path.
            if (version != currentVersion) {
                Clear();
            }
        }

        public void Clear() {
            PlayerPrefs.SetInt(Key.version, currentVersion);
            PlayerPrefs.SetFloat(Key.lookspeed, 0.6f);
            PlayerPrefs.SetFloat(Key.fov, 0.4f);
            PlayerPrefs.SetInt(Key.mouseY, 0);
            PlayerPrefs.SetFloat(Key.masterVolume, 1f);
            PlayerPrefs.SetFloat(Key.sfxVolume, 0.7f);
            PlayerPrefs.SetFloat(Key.musicVolume, 0.7f);
            PlayerPrefs.SetFloat(Key.uiVolume, 0.7f);
            // Reloads so the fields match the values just written.
            Load();
        }

        public void Load() {
            version = PlayerPrefs.GetInt(Key.version);
            // These fallbacks match the defaults that Clear writes.
            lookspeed = PlayerPrefs.GetFloat(Key.lookspeed, 0.6f);
            fov = PlayerPrefs.GetFloat(Key.fov, 0.4f);
            // 0 means not inverted; any other stored int means inverted.
            isMouseYInverted = (PlayerPrefs.GetInt(Key.mouseY, 0) != 0);
            masterVolume = PlayerPrefs.GetFloat(Key.masterVolume, 1f);
            sfxVolume = PlayerPrefs.GetFloat(Key.sfxVolume, 0.7f);
            musicVolume = PlayerPrefs.GetFloat(Key.musicVolume, 0.7f);
            uiVolume = PlayerPrefs.GetFloat(Key.uiVolume, 0.7f);
        }

        /// <summary>
        /// Writes every setting except version, which only Clear stores.
        /// </summary>
        public void Save() {
            PlayerPrefs.SetFloat(Key.lookspeed, lookspeed);
            PlayerPrefs.SetFloat(Key.fov, fov);
            PlayerPrefs.SetInt(Key.mouseY, isMouseYInverted ? 1 : 0);
            PlayerPrefs.SetFloat(Key.masterVolume, masterVolume);
            PlayerPrefs.SetFloat(Key.sfxVolume, sfxVolume);
            PlayerPrefs.SetFloat(Key.musicVolume, musicVolume);
            PlayerPrefs.SetFloat(Key.uiVolume, uiVolume);
        }
    }
}
