/*
 * Holds a Critter's hit points and applies every source of change. These are distance-scaled blast
 * damage with a chance to stun, weakspot hits, killzone damage or instant gibbing, heal pickups,
 * and gibbing the firer of a flagged weapon. All of them arrive as static events shared by every
 * Mortal, so each handler first checks that the event concerns this owner. Apart from Reset and
 * Gib, Delta is the only place hp changes; at zero hp it calls Kill, which raises onKilled, fires
 * the death blast and spawn, and leaves a corpse or despawns the owner.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace quicken
{
    [RequireComponent(typeof(Critter))]
    public class Mortal : MonoBehaviour
    {
        private const float killzoneDelay = 1f;
        [SerializeField] private bool debug;
        public Critter owner { get; private set; }
        public int hp;
        public int hpTotal => config.hitPoints;
        public int hpMissing => hpTotal - hp;
        public float healthPercent => (float)hp / hpTotal;
        public bool isStunned => stunTimeout.inProgress;
        private CritterConfig config => owner.config;

        private Timeout killzoneTimeout;
        public static event Action<MortalEvent> onChange;
        public static event Action<Mortal> onKilled;
        public static event Action<Mortal> onStunEnter;
        public static event Action<Mortal> onStunExit;
        public static event Action<Mortal, Vector3> onHit;
        private Timeout stunTimeout;

        private void Awake()
        {
            // owner must be set first, because config, hpTotal and the stun duration lambda all
            // read through it.
            owner = GetComponent<Critter>();
            killzoneTimeout = new Timeout(() => killzoneDelay);
            killzoneTimeout.Clear();
            stunTimeout = new Timeout(() => config.stunDuration);
        }

        private void Start()
        {
            Reset();
        }

        private void OnEnable()
        {
            BlastEvent.onInvoke += OnBlast;
            Critter.onReboot += OnReboot;
            Killzone.onStay += OnKillzone;
            Collectible.onCollected += OnCollected;
            WeaponFire.onBurstEnded += OnBurstEnded;
            Weakspot.onHit += OnWeakspotHit;
        }

        private void OnDisable()
        {
            BlastEvent.onInvoke -= OnBlast;
            Critter.onReboot -= OnReboot;
            Killzone.onStay -= OnKillzone;
            Collectible.onCollected -= OnCollected;
            WeaponFire.onBurstEnded -= OnBurstEnded;
            Weakspot.onHit -= OnWeakspotHit;
        }

        private void Update()
        {
            StunUpdate();
        }

        private void OnReboot(Critter obj)
        {
            if (obj == owner)
            {
                Reset();
            }
        }

        private void OnBlast(BlastEvent blast)
        {
            // Blasts hurt the other side unless the config allows friendly fire. A non-hero's
            // blast (causedByHero false) skips every non-hero Mortal, and a hero's blast skips the
            // hero.
            var allowed = blast.config.allowFriendlyFire || (blast.causedByHero != owner.isHero);

            if (!allowed)
            {
                return;
            }
            // Distance is taken to the nearest point of the owner's controller body, so the blast
            // reaches its surface rather than its center.
            var surfacePosition = owner.fps.ClosestPoint(blast.epicenter);
            var distance = Vector3.Distance(blast.epicenter, surfacePosition);
            if (distance > blast.config.radius)
            {
                return; //don't care
            }

            if (!blast.HasLOS(owner.fps.capsule))
            {
                return;
            }
            // With a linear ease, a target at half the radius gets k 0.5, which halves both the
            // damage and the stun chance.
            float k = DOVirtual.EasedValue(1f, 0f, distance / blast.config.radius, blast.config.dropoff);
            int damageTaken = (blast.config.damage * k).CeilToInt();

            // Stun is rolled before damage, so a lethal blast can still raise onStunEnter.
            Stun(blast.config.stunChance * k);

            Damage(damageTaken, blast);

            if (damageTaken > 0)
            {
                Hit(blast.epicenter);
            }
        }

        private void OnWeakspotHit(Weakspot spot, BlastEvent blast)
        {
            if (spot.mortal == this)
            {
                // Weakspot damage uses the full blast damage times the multiplier, with no
                // distance falloff, stun roll or onHit: 10 damage at 1.5 gives 15.
                var baseDamage = blast.config.damage;
                var mult = spot.damageMultiplier;
                var dmg = (baseDamage * mult).CeilToInt();
                Damage(dmg, blast);
            }
        }

        private void OnKillzone(Killzone killzone, Collider collider)
        {
            if (collider.gameObject == gameObject)
            {
                if (killzone.instaGib)
                {
                    Gib();
                }
                else
                {
                    // Damage lands only when the timer built from killzoneDelay (1 second)
                    // completes, and the timer is reset right away. A critter staying in the zone
                    // therefore takes damagePerSecond about once a second.
                    killzoneTimeout.Burn();

                    if (killzoneTimeout.isCompleted)
                    {
                        killzoneTimeout.Reset();

                        Damage(killzone.damagePerSecond, BlastEvent.GetNullBlastEvent());

                        // The hit is reported as coming from one unit below the critter.
                        Hit(transform.position + Vector3.down);
                    }
                }
            }
        }

        private void OnCollected(Collectible collectible, Critter collector)
        {
            if (collector == owner)
            {
                if (collectible.collectibleType == Collectible.CollectibleType.Heal)
                {
                    // Only Heal pickups change hp here; the float amount is truncated, so 1.9
                    // heals 1.
                    Heal((int)collectible.amount, BlastEvent.GetNullBlastEvent());
                }
            }
        }

        private void OnBurstEnded(WeaponFire obj)
        {
            if (obj.weapon.gibOwnerAfterBurst)
            {
                // Gibs the critter that fired the burst, matched through the weapon controller's
                // owner, when the weapon is flagged for it.
                if (obj.controller.owner == owner)
                {
                    Gib();
                }
            }
        }

        private void Reset()
        {
            // Reports the hp restored as a positive delta with the null blast event, so handlers
            // that read damage see 0.
            var deltaHp = hpMissing;
            hp = hpTotal;
            onChange?.Invoke(new MortalEvent(this, BlastEvent.GetNullBlastEvent(), deltaHp));
        }

        private void Hit(Vector3 sourcePosition)
        {
            onHit?.Invoke(this, sourcePosition);
        }

        private void Heal(int amount, BlastEvent blast)
        {
            Delta(amount, blast);
        }

        private void Damage(int amount, BlastEvent blast)
        {
            Delta(-amount, blast);
        }

        /// <summary>
        /// Modifies health points by delta
        /// </summary>
        /// <param name="delta">Amount by which hp is to be modified, positive numbers for heal, negative for damage</param>
        private void Delta(int delta, BlastEvent blast)
        {
            // Clamps to [-hp, hpMissing]: 10 damage on 3 hp becomes -3 and ends at 0. A dead
            // Mortal clamps all damage to 0 and returns here, which keeps its own death blast or
            // later hits from killing it again.
            delta = delta.Clamp(-hp, hpMissing);

            if (delta == 0)
            {
                return;
            }

            hp += delta;

            if (debug)
            {
                Debug.Log($"{owner.name} hp changed by: {delta}. Remaining hit points: {hp}");
            }

            var killed = hp <= 0;

            // onChange carries the lethal flag before Kill runs, so CollectibleManager can still
            // read the body's center of mass to spawn drops.
            onChange?.Invoke(new MortalEvent(this, blast, delta, blast.causedByHero, killed));

            if (killed)
            {
                Kill(blast.causedByHero);
            }
        }

        private void Kill(bool causedByHero)
        {
            // onKilled goes out first. Then the death blast fires at the center of mass, credited
            // to the same side as the killing blow, and then any spawn object appears.
            onKilled?.Invoke(this);

            if (config.blastOnDeath)
            {
                var blast = new BlastEvent(config.blastOnDeath, owner.fps.centerOfMass, transform.forward, causedByHero);
                blast.Invoke();
            }

            if (config.spawnOnDeath)
            {
                Instantiate(config.spawnOnDeath, owner.fps.centerOfMass, owner.transform.rotation);
            }

            // A corpse takes over the owner through Encapsulate; without a corpse, the owner
            // despawns.
            if (config.corpse)
            {
                var corpseInstance = Instantiate(config.corpse, owner.transform.position, owner.transform.rotation);
                corpseInstance.GetComponent<Corpse>().Encapsulate(owner);
            }
            else
            {
                owner.Despawn();
            }
        }

        /// <summary>
        /// Raises onKilled but not onChange, and no death blast or spawn. A mortal with no hp left
        /// is already dead; the despawn waits for the frame's end, so hp is zeroed to keep a later
        /// physics step's killzone from killing it again.
        /// </summary>
        private void Gib()
        {
            if (hp <= 0)
                return;
            hp = 0;
            onKilled?.Invoke(this);
            owner.Despawn();

            Debug.Log("TODO: implement gib VFX");
        }

        private bool Stun(float stunChance)
        {
            var wasStunned = isStunned;
            var value = UnityEngine.Random.value;
            // Resistance scales the chance down: stunChance 0.8 with stunResistance 0.5 gives 0.4,
            // so about four rolls in ten stun.
            var chance = (stunChance * (1f - config.stunResistance));
            var isStunning = value < chance;

            if (value < chance)
            {
                // A successful roll restarts the stun timer even when the critter is already
                // stunned, extending the stun. onStunEnter fires only on the change from not
                // stunned to stunned.
                stunTimeout.Reset();
            }

            if (!wasStunned && isStunning)
            {
                onStunEnter?.Invoke(this);
            }

            return isStunning;
        }

        private void StunUpdate()
        {
            var wasStunned = isStunned;

            stunTimeout.Burn();

            // Comparing the state before and after the burn raises onStunExit once, on the frame
            // the stun runs out.
            if (wasStunned && !isStunned)
            {
                onStunExit?.Invoke(this);
            }
        }
    }
}
