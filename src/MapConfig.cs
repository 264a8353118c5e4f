using UnityEngine;

namespace quicken
{
    /// <summary>
    /// data for a map scene for the game
    /// </summary>
    [CreateAssetMenu]
    public class MapConfig : ScriptableObject
    {
        public string displayName = "Unnamed map";

        public string mapSceneName;

        /// <summary>
        /// how quickly someone must complete this level for it to be considered good
        /// </summary>
        public float parTime;

        /// <summary>
        /// audio associated with this map
        /// </summary>
        public Sound audio;

        /// <summary>
        /// The best time is stored per scene name, so maps that share a scene name share a record.
        /// </summary>
        const string PlayerPrefsPrefix = "BestTime_";

        /// <summary>
        /// key for the best time player prefs
        /// </summary>
        string bestTimeKey => PlayerPrefsPrefix + mapSceneName;

        public float GetBestTime()
        {
            if (!PlayerPrefs.HasKey(bestTimeKey))
            {
                // With no record, MaxValue is returned, so any finished time counts as better.
                return float.MaxValue;
            }

            return PlayerPrefs.GetFloat(bestTimeKey);
        }

        public void SetBestTime(float newBestTime)
        {
            PlayerPrefs.SetFloat(bestTimeKey, newBestTime);
        }
    }
}
