/*
 * Every 0.2 seconds of physics time, finds colliders on the Collectible layer within radius and
 * broadcasts each one through the static onDetect event. Each Collectible then decides whether it
 * is the one found and whether to be pulled.
 */
using System;
using UnityEngine;

namespace quicken
{
    public class Collector : MonoBehaviour
    {
        const int cacheSize = 8;
        const float collectDelay = 0.2f;
        [SerializeField] private float radius = 5f;
        /// <summary>
        /// A reused buffer, so a single pass reports at most cacheSize (8) colliders; any more in
        /// range are not reported in that pass.
        /// </summary>
        private Collider[] hitCache = new Collider[cacheSize];
        public static event Action<Collector, Collider> onDetect;
        private Timeout timeout;

        private void OnDrawGizmosSelected()
        {
            if (!this.IsGizmoCamera())
            {
                return;
            }

            // Drawn in local space, so the wire sphere follows the transform's position, rotation
            // and scale.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(Vector3.zero, radius);
        }

        private void Awake()
        {
            timeout = new Timeout(() => collectDelay);
        }

        private void FixedUpdate()
        {
            timeout.Burn();

            if (timeout.isCompleted)
            {
                timeout.Reset();

                Detect();
            }
        }

        private void Detect()
        {
            int numColliders = Physics.OverlapSphereNonAlloc(transform.position, radius, hitCache, CollisionMask.Collectible);
            
            for (int i = 0; i < numColliders; ++i)
            {
                onDetect?.Invoke(this, hitCache[i]);
            }
        }
    }
}
