using System;
using UnityEngine;

namespace quicken {
    /// <summary>
    /// A weapon-like emitter outside the WeaponController; the audio system plays its fire and
    /// reload sounds on these events.
    /// </summary>
    public class FireProjectileEmitter : MonoBehaviour {
        public static event Action<FireProjectileEmitter> onFire;
        public static event Action<FireProjectileEmitter> onReload;

        /// <summary>
        /// Optional; without it the emitter plays no sound.
        /// </summary>
        public WeaponAudioConfig audio = null;
    }
}
