/*
 * Makes a pickup fly to a nearby collector and then vanish. It is claimed when a Collector's
 * detection pass finds its collider and the collecting critter still needs it. It then moves
 * toward that collector over a short pull with a noise wobble, is reported through onCollected,
 * and is destroyed. Detection arrives through the static Collector.onDetect event, so every live
 * pickup hears every detection and filters by its own GameObject. An unclaimed pickup with a
 * positive lifeSpan counts down and shrinks away when time runs out; claiming stops that
 * countdown. Listeners such as Mortal react to onCollected to apply the effect.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace quicken
{
    public class Collectible : MonoBehaviour
    {
        private const float pullTime = 0.3f;
        private const float perlinScale = 0.5f;
        private const float perlinAmount = 2f;

        /// <summary>
        /// Switched to kinematic when pulled, so physics stops moving the body while Update sets
        /// its position directly.
        /// </summary>
        private new Rigidbody rigidbody;

        //= Content
        public float amount = 1f;
        public CollectibleType collectibleType = CollectibleType.Heal;
        public enum CollectibleType
        {
            Heal,
            Fuel
        }

        // Seconds until collectible despawns if unclaimed. 0 = infinite lifespan.
        public int lifeSpan = 0;

        //= Audio
        public Sound audio;

        //= State
        private Timeout pullTimeout;
        public Collector collector { get; private set; }
        private Timeout lifespanTimeout;
        /// <summary>
        /// Unity's object-to-bool conversion makes this true while an assigned collector exists;
        /// collector is only set in Pull, so a claimed pickup stops offering itself to other
        /// collectors.
        /// </summary>
        private bool isClaimed => collector;

        private Vector3 claimedAtPosition;
        private Vector3 perlinOffset;
        public static event Action<Collectible, Critter> onPulled;
        public static event Action<Collectible, Critter> onCollected;

        /// <summary>
        /// Set in Start and cleared by Collect or Die; Update does nothing while false, which keeps
        /// Collect or Die from running again during the shrink tween or before Destroy takes
        /// effect.
        /// </summary>
        private bool isAlive;

        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            pullTimeout = new Timeout(() => pullTime);
            lifespanTimeout = new Timeout(() => lifeSpan);
            // A random offset of up to 100 units per axis gives each pickup its own region of
            // Perlin noise, so pickups pulled together don't wobble in step.
            perlinOffset = UnityEngine.Random.insideUnitSphere * 100f;
        }

        private void Start()
        {
            isAlive = true;
            lifespanTimeout.Reset();
        }

        private void OnEnable()
        {
            Collector.onDetect += OnDetect;
        }

        private void OnDisable()
        {
            Collector.onDetect -= OnDetect;
        }

        private void Update()
        {
            if (!isAlive)
            {
                return;
            }

            if (collector)
            {
                pullTimeout.Burn();

                if (pullTimeout.inProgress)
                {
                    // The wobble scales with sin(progress·π): it is zero at the start and end of
                    // the pull and largest at progress 0.5. There, each axis offset of PerlinNoise
                    // − 0.5 (about ±0.5) times perlinAmount 2 reaches about ±1 unit, so the pickup
                    // leaves its spot and lands on the collector without a jump.
                    Vector3 perlinScaleXYZ = Vector3.one * perlinScale;
                    Vector3 perlinDisplacement = new Vector3(Mathf.PerlinNoise(transform.position.x * perlinScaleXYZ.x, perlinOffset.x) - 0.5f, 
                                                             Mathf.PerlinNoise(transform.position.y * perlinScaleXYZ.y, perlinOffset.y) - 0.5f, 
                                                             Mathf.PerlinNoise(transform.position.z * perlinScaleXYZ.z, perlinOffset.z) - 0.5f) 
                                                             * perlinAmount * Mathf.Sin(pullTimeout.progress * Mathf.PI);

                    // The base path is a straight line from where the pickup was claimed to the
                    // collector's current position, so it follows a moving collector.
                    Vector3 pos = Vector3.Lerp(claimedAtPosition, collector.transform.position, pullTimeout.progress);
                    transform.position = pos + perlinDisplacement;
                }


                if (pullTimeout.isCompleted)
                {
                    Collect();
                }
            }
            else
            {
                // The lifespan only runs while unclaimed, and a lifeSpan of 0 skips it entirely.
                if (lifeSpan > 0)
                {
                    lifespanTimeout.Burn();

                    if (lifespanTimeout.isCompleted)
                    {
                        Die();
                    }
                }
            }
        }

        private void OnDetect(Collector collector, Collider collider)
        {
            // Ignore detections of other pickups; every Collectible is subscribed to the same
            // static event.
            if (collider.gameObject == gameObject)
            {
                if (IsAvailable())
                {
                    if (CanBeCollectedBy(collector))
                    {
                        Pull(collector);
                    }
                }
            }
        }

        private bool IsAvailable()
        {
            return !isClaimed;
        }

        private bool CanBeCollectedBy(Collector collector)
        {
            // A Heal pickup is wanted when the collector has no Mortal above it or that Mortal is
            // missing hp; a critter at full health leaves it lying.
            if (collectibleType == CollectibleType.Heal)
            {
                var mortal = collector.GetComponentInParent<Mortal>();
                return !mortal || mortal.hpMissing > 0;
            }

            // Fuel follows the same rule, using the FPSController's fuel below 100 percent; any
            // other type is never collected.
            if (collectibleType == CollectibleType.Fuel)
            {
                var fps = collector.GetComponentInParent<FPSController>();
                return !fps || fps.fuel.percent < 1f;
            }

            return false;
        }

        private void Pull(Collector collector)
        {
            rigidbody.isKinematic = true;
            this.collector = collector;
            claimedAtPosition = transform.position;
            pullTimeout.Reset();

            // Both events carry the Critter found above the collector, which is null if there is
            // none.
            var critter = collector.GetComponentInParent<Critter>();
            onPulled?.Invoke(this, critter);
        }

        private void Collect()
        {
            isAlive = false;

            var critter = collector.GetComponentInParent<Critter>();
            onCollected?.Invoke(this, critter);

            Despawn();
        }

        private void Die()
        {
            isAlive = false;

            // Shrinks to zero over about one second, varied by Deviate, with an InBack overshoot,
            // and destroys the object when the tween ends.
            transform.DOScale(Vector3.zero, 1f.Deviate(0.5f)).SetEase(Ease.InBack, 2f).OnComplete(() => Despawn());
        }

        private void Despawn()
        {
            Destroy(gameObject);
        }
    }
}
