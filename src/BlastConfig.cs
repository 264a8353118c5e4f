using DG.Tweening;
using UnityEngine;

namespace quicken {
    /// <summary>
    /// Tuning asset for an explosion-like event: damage and push fall off from the epicenter to
    /// the radius edge along the dropoff ease.
    /// </summary>
    [CreateAssetMenu]
    public class BlastConfig : ScriptableObject {
        /// <summary>
        /// Damage at the epicenter; it falls to 0 at the radius edge.
        /// </summary>
        [Header("DAMAGE")]
        public int damage = 10;
        public float radius = 3f;
        /// <summary>
        /// Fraction of the radius within which weakspots and blast sensors are hit; 0.5 with a
        /// radius of 4 gives 2.
        /// </summary>
        [Range(0f, 1f)]
        public float critical = 0.5f;
        /// <summary>
        /// Shape of the falloff from 1 at the epicenter to 0 at the radius edge.
        /// </summary>
        public Ease dropoff = Ease.Linear;
        /// <summary>
        /// Chance to stun at the epicenter, scaled by the same falloff as damage.
        /// </summary>
        [Range(0f, 1f)]
        public float stunChance = 0f;
        public bool allowFriendlyFire = false;

        /// <summary>
        /// Velocity change at the epicenter pushing bodies away from it.
        /// </summary>
        [Header("IMPULSE")]
        public float force = 10f;
        /// <summary>
        /// Velocity change at the epicenter pushing bodies along the blast direction.
        /// </summary>
        public float directionalForce = 0f;

        [Header("DROPS")]
        public BlastModifier blastModifier = BlastModifier.None;

        [Header("AUDIO")]
        public Sound audio = null;
    }
}
