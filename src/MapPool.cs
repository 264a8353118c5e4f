using UnityEngine;

namespace quicken
{
    /// <summary>
    /// pool of maps for the game
    /// </summary>
    [CreateAssetMenu]
    public class MapPool : ScriptableObject
    {
        public MapConfig[] maps;
        /// <summary>
        /// Maps that are searched when starting from a map scene, but not shown in map selection.
        /// </summary>
        public MapConfig[] debugMaps;
    }
}
