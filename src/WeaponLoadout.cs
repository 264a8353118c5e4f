using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Weapon loadout.
    /// </summary>
    [CreateAssetMenu]
    public class WeaponLoadout : ScriptableObject
    {
        /// <summary>
        /// The weapon list.
        /// </summary>
        public WeaponConfig[] weapons;

        /// <summary>
        /// The default weapon index.
        /// </summary>
        public int defaultWeapon = 1;
    }
}
