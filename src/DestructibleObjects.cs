/*
 * Gives scenery objects hit points that blasts reduce with distance falloff, raising onChange,
 * onHit and onKilled as static events. Delta is the one place where damage changes hp. At zero hp
 * it fires an optional death blast; Kill then raises onKilled, leaves an optional corpse and
 * destroys the object. The logic follows Mortal's, but without a Critter, so events carry the
 * object itself or a HitPointEvent.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace quicken
{
    public class DestructibleObjects : MonoBehaviour
    {
        [SerializeField]
        private bool debug;
        public bool ignoreNonHeroDamage;
        public int hp;
        public int hpTotal = 25;
        public BlastConfig blastOnDeath;
        public GameObject corpse;
        private Collider collider;
        public int hpMissing => hpTotal - hp;
        public float healthPercent => (float)hp / hpTotal;
        public static event Action<HitPointEvent> onChange;
        public static event Action<DestructibleObjects> onKilled;
        public static event Action<DestructibleObjects, Vector3> onHit;

        private void Start()
        {
            Reset();
        }

        private void OnEnable()
        {
            BlastEvent.onInvoke += OnBlast;
        }

        private void OnDisable()
        {
            BlastEvent.onInvoke -= OnBlast;
        }

        private void OnBlast(BlastEvent blast)
        {
            if (ignoreNonHeroDamage && !blast.causedByHero)
            {
                return;
            }

            // Distance is measured to the nearest point on the collider's surface rather than its
            // center, so a large object can be reached by a blast centered well away from its
            // middle.
            var surfacePosition = collider.ClosestPoint(blast.epicenter);
            var distance = Vector3.Distance(blast.epicenter, surfacePosition);
            if (distance > blast.config.radius)
            {
                return; //don't care
            }

            if (!blast.HasLOS(collider))
            {
                return;
            }
            // The falloff factor goes from 1 at the epicenter to 0 at the radius, shaped by the
            // config's ease. With a linear ease, 10 damage at half the radius gives k 0.5 and 5
            // damage. Rounding up means any k above 0 deals at least 1 of a positive damage.
            float k = DOVirtual.EasedValue(1f, 0f, distance / blast.config.radius, blast.config.dropoff);
            int damageTaken = (blast.config.damage * k).CeilToInt();

            Damage(damageTaken, blast.causedByHero);

            // Hit is raised whenever the blast's damage is positive, even if Delta clamps it to
            // nothing because the object is already at 0 hp.
            if (damageTaken > 0)
            {
                Hit(blast.epicenter);
            }
        }

        private void Reset()
        {
            // The collider is looked up here, during Start, and OnBlast measures against it.
            collider = GetComponentInChildren<Collider>();
            var deltaHp = hpMissing;
            hp = hpTotal;

            // The first Reset reports the hp restored as a positive delta, with no hero cause and
            // no lethality.
            onChange?.Invoke(new HitPointEvent(deltaHp));
        }

        private void Hit(Vector3 sourcePosition)
        {
            onHit?.Invoke(this, sourcePosition);
        }

        private void Heal(int amount, bool causedByHero)
        {
            Delta(amount, causedByHero);
        }

        private void Damage(int amount, bool causedByHero)
        {
            Delta(-amount, causedByHero);
        }

        /// <summary>
        /// Modifies health points by delta
        /// </summary>
        /// <param name="delta">Amount by which hp is to be modified, positive numbers for heal, negative for damage</param>
        private void Delta(int delta, bool causedByHero)
        {
            // Clamps to [-hp, hpMissing]: 10 damage on 3 hp becomes -3 and leaves 0 hp, and
            // healing never goes past hpTotal. At 0 hp any damage clamps to 0 and returns here, so
            // the object's own death blast, which also reaches it, can't kill it a second time
            // before Destroy takes effect.
            delta = delta.Clamp(-hp, hpMissing);

            if (delta == 0)
            {
                return;
            }

            hp += delta;

            if (debug)
            {
                Debug.Log($"{gameObject.name} hp changed by: {delta}. Remaining hit points: {hp}");
            }

            var killed = hp <= 0;

            // onChange fires before the death blast and onKilled, so listeners see the lethal
            // change first.
            onChange?.Invoke(new HitPointEvent(delta, causedByHero, killed));

            if (killed)
            {
                if (blastOnDeath)
                {
                    var blast = new BlastEvent(blastOnDeath, transform.position, transform.forward, causedByHero);
                    blast.Invoke();
                }

                Kill();
            }
        }

        private void Kill()
        {
            onKilled?.Invoke(this);

            if (corpse)
            {
                // The corpse takes the object's pose, and the object itself is destroyed right
                // after.
                Instantiate(corpse, transform.position, transform.rotation);
            }

            Destroy(gameObject);
        }


    }
}
