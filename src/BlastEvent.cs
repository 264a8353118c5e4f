using System;
using DG.Tweening;
using UnityEngine;

namespace quicken {
    /// <summary>
    /// One blast going off: listeners of onInvoke apply its damage, push and effects themselves.
    /// </summary>
    public class BlastEvent {
        public static event Action<BlastEvent> onInvoke;

        public BlastConfig config { get; }
        public Vector3 epicenter { get; }
        /// <summary>
        /// Push direction along the blast, such as the shot's aim; not necessarily normalized.
        /// </summary>
        public Vector3 direction { get; }
        public bool causedByHero { get; }

        public BlastEvent(BlastConfig config, Vector3 epicenter, Vector3 direction, bool causedByHero) {
            this.config = config;
            this.epicenter = epicenter;
            this.direction = direction;
            this.causedByHero = causedByHero;
        }

        /// <summary>
        /// A placeholder for changes with no blast behind them; its config is null.
        /// </summary>
        public static BlastEvent GetNullBlastEvent() {
            return new BlastEvent(null, Vector3.zero, Vector3.zero, false);
        }

        /// <summary>
        /// Raises onInvoke; a blast without a config has nothing to apply and is not raised.
        /// </summary>
        public void Invoke() {
            if (config == null) {
                return;
            }
            onInvoke?.Invoke(this);
        }

        /// <summary>
        /// True when no ground geometry lies between the epicenter and the collider's closest
        /// point; the collider itself does not block.
        /// </summary>
        public bool HasLOS(Collider collider) {
            var target = collider.ClosestPoint(epicenter);
            var delta = target - epicenter;
            var distance = delta.magnitude;

            // The epicenter is on or inside the collider.
            if (distance <= 0f) {
                return true;
            }

            if (!Physics.Raycast(epicenter, delta / distance, out RaycastHit hit, distance, CollisionMask.Ground, QueryTriggerInteraction.Ignore)) {
                return true;
            }
            return hit.collider == collider;
        }

        /// <summary>
        /// Pushes the body when its nearest point is within the radius: from the epicenter toward
        /// its centre of mass by force and along direction by directionalForce, both scaled by the
        /// dropoff falloff. Returns false, pushing nothing, outside the radius.
        /// </summary>
        public bool ApplyImpulse(Rigidbody body, Vector3 epicenter, Vector3 direction) {
            if (body == null || config == null || config.radius <= 0f) {
                return false;
            }

            var distance = Vector3.Distance(body.ClosestPointOnBounds(epicenter), epicenter);
            if (distance > config.radius) {
                return false;
            }

            // 1 at the epicenter down to 0 at the radius edge, the same falloff damage uses.
            float k = DOVirtual.EasedValue(1f, 0f, distance / config.radius, config.dropoff);

            // A centre of mass exactly at the epicenter has no away direction and gets only the directional push.
            var impulse = (body.worldCenterOfMass - epicenter).normalized * config.force + direction.normalized * config.directionalForce;
            body.AddForce(impulse * k, ForceMode.VelocityChange);
            return true;
        }
    }
}
