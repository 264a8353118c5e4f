/*
 * Turns the F key into horn events: onHornStart on the press frame, onHornActive on every frame
 * the key is held, and onHornEnd on release. isActive tracks the held state, and noisePosition
 * reports where the horn sounds from.
 */
using UnityEngine;
using System;

namespace quicken
{
    public class Horn : MonoBehaviour
    {
        public Sound hornLoopAudio;
        public Sound hornEndAudio;
        public static event Action<Horn> onHornStart;
        public static event Action<Horn> onHornActive;
        public static event Action<Horn> onHornEnd;
        public bool isActive = false;
        public Vector3 noisePosition => transform.position;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                isActive = true;
                onHornStart?.Invoke(this);
            }

            // GetKey is also true on the press frame, so both start and active fire on that frame.
            if (Input.GetKey(KeyCode.F))
            {
                isActive = true;
                onHornActive?.Invoke(this);
            }

            if (Input.GetKeyUp(KeyCode.F))
            {
                isActive = false;
                onHornEnd?.Invoke(this);
            }
        }
    }
}
