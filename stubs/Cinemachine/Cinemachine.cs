// Stand-in for Cinemachine (virtual camera package), written to run the game's scripts without the real package.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;

        public static LensSettings Default => new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f, Dutch = 0f };
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = LensSettings.Default;
        public Transform Follow { get; set; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();

        /// <summary>
        /// Unlike Cinemachine, there is no brain or blending: each virtual camera copies Follow's
        /// pose and writes its pose, field of view and Dutch onto Camera.main every frame.
        /// </summary>
        void LateUpdate()
        {
            if (Follow != null)
            {
                transform.position = Follow.position;
                transform.rotation = Follow.rotation;
            }
            var cam = Camera.main;
            if (cam == null) return;
            cam.fieldOfView = m_Lens.FieldOfView;
            cam.transform.position = transform.position;
            cam.transform.rotation = transform.rotation * Quaternion.AngleAxis(m_Lens.Dutch, Vector3.forward);
        }
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        [Serializable]
        public struct Impulse
        {
            public Vector3 velocity;
            public float time;
        }

        public List<Impulse> impulses = new List<Impulse>();

        /// <summary>An impulse of the default velocity, straight down.</summary>
        public void GenerateImpulse() => GenerateImpulse(Vector3.down);

        public void GenerateImpulse(Vector3 velocity)
        {
            // Only recorded here; Cinemachine would shake listening cameras.
            impulses.Add(new Impulse { velocity = velocity, time = Time.time });
        }
    }
}
