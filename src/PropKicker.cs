/*
 * Pushes and spins loose props that this body runs into, along the direction of its own velocity.
 */
using UnityEngine;

namespace quicken
{
    public class PropKicker : MonoBehaviour
    {
        private Rigidbody self;

        public float impulse = 10f;

        [Range(0f, 1f)]
        public float upward = 0.5f;
        public float spin = 30f;

        private void Awake()
        {
            self = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Only non-kinematic rigidbodies on the Pushable layer get pushed; static colliders and kinematic
        /// bodies are skipped.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            var target = collision.collider.attachedRigidbody;

            if (!target || target.isKinematic)
            {
                return;
            }

            // Pushable layer
            if (target.gameObject.layer != CollisionLayer.Pushable)
            {
                return;
            }

            var force = self.velocity.normalized.XZ();
            // upward blends the push toward straight up: 0 keeps the XZ of the velocity direction,
            // 1 pushes straight up, and values between mix the two.
            force = Vector3.Lerp(force, Vector3.up, upward);

            target.AddForce(force * impulse, ForceMode.Impulse);
            // The random spin axis makes each struck prop tumble differently.
            target.AddTorque(UnityEngine.Random.onUnitSphere * spin, ForceMode.Impulse);
        }
    }
}
