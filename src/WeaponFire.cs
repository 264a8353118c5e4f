using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace quicken
{
    /// <summary>
    /// Primary weapon system.
    /// </summary>
    public class WeaponFire : WeaponControllerModule
    {
        /// <summary>
        /// Gets the weapon.
        /// </summary>
        /// <value>The weapon.</value>
        public WeaponConfig weapon => controller.weapon;
        
        /// <summary>
        /// Gets the weapon state.
        /// </summary>
        /// <value>The state of the weapon.</value>
        public WeaponState weaponState => controller.weaponState;
        
        /// <summary>
        /// Gets the input.
        /// </summary>
        /// <value>The input.</value>
        FPSInputState input => controller.owner.input;

        /// <summary>
        /// Occurs when on update.
        /// </summary>
        public static event Action<WeaponFire> onUpdate;
        
        /// <summary>
        /// Occurs when on hitscan update.
        /// </summary>
        public static event Action<WeaponFire> onHitscanUpdate;
        
        /// <summary>
        /// Occurs when on fire.
        /// </summary>
        public static event Action<WeaponFire> onFire;
        
        /// <summary>
        /// Occurs when on jam.
        /// </summary>
        public static event Action<WeaponFire> onJam;
        
        /// <summary>
        /// Occurs when on volley started.
        /// </summary>
        public static event Action<WeaponFire> onVolleyStarted;
        
        /// <summary>
        /// Occurs when on volley ended.
        /// </summary>
        public static event Action<WeaponFire> onVolleyEnded;
        
        /// <summary>
        /// Occurs when on burst started.
        /// </summary>
        public static event Action<WeaponFire> onBurstStarted;
        
        /// <summary>
        /// Occurs when on burst ended.
        /// </summary>
        public static event Action<WeaponFire> onBurstEnded;

        /// <summary>
        /// The raw ray.
        /// </summary>
        public Ray raw_ray;
        
        /// <summary>
        /// Hitscan info
        /// </summary>
        public RaycastHit raw_hitinfo;
        
        /// <summary>
        /// Whether the hitscan hit anything
        /// </summary>
        public bool raw_isHit;
        
        /// <summary>
        /// Hitscan ray
        /// </summary>
        public Ray ray;
        
        /// <summary>
        /// Hitscan info
        /// </summary>
        public RaycastHit hitinfo;
        
        /// <summary>
        /// Whether the hitscan hit anything
        /// </summary>
        public bool isHit;

        /// <summary>
        /// Number of penetrateCache entries, from nearest, that FireHitscan blasts. It is reset and
        /// recounted on every hitscan update.
        /// </summary>
        private int penetrateCount = 0;
        
        /// <summary>
        /// Each critter takes at most one blast per shot, even when the ray crosses several of its
        /// colliders.
        /// </summary>
        private HashSet<Critter> crittersPenetrated;

        /// <summary>
        /// RaycastNonAlloc fills at most 8 hits, so farther hits past the eighth are dropped.
        /// </summary>
        RaycastHit[] penetrateCache = new RaycastHit[8];
        
        /// <summary>
        /// Where the weapon's blast would go if it were to fire at this frame
        /// </summary>
        public Vector3 lookaheadTarget;

        /// <summary>
        /// Muzzle blast vector.
        /// </summary>
        Vector3 muzzleBlastVector => raw_ray.direction * Mathf.Min(raw_hitinfo.distance, weapon.muzzleblastDistance);
        
        /// <summary>
        /// Muzzle blast position.
        /// </summary>
        Vector3 muzzleBlastPosition => raw_ray.origin + muzzleBlastVector;
        
        /// <summary>
        /// Muzzle spawn vector.
        /// </summary>
        Vector3 muzzleSpawnVector => raw_ray.direction * Mathf.Min(raw_hitinfo.distance, weapon.muzzlespawnDistance);
        
        /// <summary>
        /// Muzzle spawn position.
        /// </summary>
        Vector3 muzzleSpawnPosition => raw_ray.origin + muzzleSpawnVector;

        /// <summary>
        /// Whether the weapon is jammed.
        /// </summary>
        public bool isJammed;
        
        /// <summary>
        /// Whether the weapon is swapping.
        /// </summary>
        public bool isSwapping;

        /// <summary>
        /// Whether the weapon can fire.
        /// </summary>
        public bool canFire;
        
        /// <summary>
        /// Whether the weapon is trying to fire.
        /// </summary>
        public bool doFire;

        /// <summary>
        /// Raises the draw gizmos event.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (weapon)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawWireSphere(raw_hitinfo.point, weapon.scatterAmount);
                Gizmos.DrawRay(raw_ray.origin, raw_ray.direction.normalized * weapon.maxDistance);
                Gizmos.DrawWireCube(raw_hitinfo.point, Vector3.one * 0.1f);
                Gizmos.color = Color.red;
                Gizmos.DrawRay(ray.origin, ray.direction.normalized * hitinfo.distance);
                Gizmos.DrawWireCube(hitinfo.point, Vector3.one * 0.1f);
                if (weapon.muzzleblast)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawRay(raw_ray.origin, muzzleBlastVector);
                }
                if (weapon.muzzlespawn)
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawRay(raw_ray.origin, muzzleSpawnVector);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponFire" /> class.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public WeaponFire(WeaponController controller) : base(controller)
        {
            crittersPenetrated = new HashSet<Critter>();
            WeaponSwitcher.onSwap += OnSwap;
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        public void OnDestroy()
        {
            WeaponSwitcher.onSwap -= OnSwap;
        }

        /// <summary>
        /// A swap of this controller's weapon blocks firing for the rest of this frame's Update.
        /// The flag is cleared at the end of Update.
        /// </summary>
        private void OnSwap(WeaponSwitcher obj)
        {
            if (obj.controller == controller)
                isSwapping = true;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            // The ray and hit are refreshed before firing, so hitRequired and the blast points use
            // this frame's aim.
            UpdateHitscan();

            if (!weaponState.isBursting)
            {
                // The burst cooldown only counts down between bursts, never while a burst is in
                // progress.
                weaponState.burstTimeout.Burn();
                if (!isJammed)
                {
                    if (input.shoot)
                    {
                        // Pressing fire with no ammo or mid-reload jams the trigger until it is
                        // released. This keeps held fire from resuming by itself after a reload.
                        if (!weaponState.hasAmmo || weaponState.isReloading)
                        {
                            isJammed = true;
                            onJam?.Invoke(this);
                        }
                    }
                }
            }

            canFire = true;
            // A burst under way may finish, though its start already counts toward the volley.
            canFire &= (weaponState.burstsThisVolley < weapon.burstsPerVolley || weaponState.isBursting);
            canFire &= weaponState.hasAmmo;
            canFire &= !weaponState.isReloading;
            canFire &= !isSwapping;
            canFire &= !isJammed;
            // Weapons with hitRequired only fire when the scattered ray actually struck something.
            canFire &= !weapon.hitRequired || isHit;

            // A full-auto burst keeps firing after the trigger is released until shotsPerBurst is
            // reached.
            bool autoFiring = weapon.fullAuto && weaponState.isBursting;
            doFire = input.shoot || autoFiring;

            if (canFire && doFire)
            {
                // Both timeouts must be done: fireTimeout spaces the shots, and burstTimeout
                // spaces the bursts.
                if (weaponState.fireTimeout.isCompleted && weaponState.burstTimeout.isCompleted)
                {
                    if (weaponState.burstsThisVolley == 0)
                    {
                        StartVolley();
                    }
                    // StartBurst increments burstsThisVolley, the count checked by canFire above
                    // before a new burst.
                    if (weaponState.shotsThisBurst == 0)
                    {
                        StartBurst();
                    }

                    // Counts are raised before the effects fire, so onFire listeners already see
                    // the spent round.
                    weaponState.shotsThisBurst++;
                    weaponState.ammoSpent++;
                    weaponState.fireTimeout.Reset();

                    if (weapon.muzzleblast)
                    {
                        FireMuzzleblast();
                    }

                    if (weapon.muzzlespawn)
                    {
                        FireMuzzlespawn();
                    }

                    // A projectile weapon never fires hitscan. Its blast is passed to the
                    // projectile instead.
                    if (weapon.projectile)
                    {
                        FireProjectile();
                    }
                    else if (weapon.blast)
                    {
                        FireHitscan();
                    }

                    onFire?.Invoke(this);

                    // Check if ending burst
                    if (weaponState.shotsThisBurst >= weaponState.shotsPerBurst)
                    {
                        EndBurst();
                    }
                }
            }
            else
            {
                // Losing the ability to fire mid-burst cuts the burst short and starts the burst
                // cooldown.
                if (weaponState.isBursting)
                {
                    EndBurst();
                }
            }

            if (isSwapping)
            {
                isSwapping = false;
            }

            // Not trying to fire? End volley.
            if (!input.shoot)
            {
                // Releasing the trigger resets the volley, so burstsPerVolley limits bursts per
                // trigger hold. For example, 2 bursts per volley means releasing and pressing
                // again to fire a third.
                if (weaponState.burstsThisVolley > 0)
                {
                    EndVolley();
                }
                isJammed = false;
            }

            onUpdate?.Invoke(this);
        }

        /// <summary>
        /// Raises the "start volley" event
        /// </summary>
        private void StartVolley()
        {
            onVolleyStarted?.Invoke(this);
        }

        /// <summary>
        /// Raises the "end volley" event
        /// </summary>
        private void EndVolley()
        {
            weaponState.burstsThisVolley = 0;
            onVolleyEnded?.Invoke(this);
        }

        /// <summary>
        /// Raises the "start burst" event
        /// </summary>
        private void StartBurst()
        {
            weaponState.burstsThisVolley++;
            onBurstStarted?.Invoke(this);
        }

        /// <summary>
        /// Raises the "end burst" event
        /// </summary>
        private void EndBurst()
        {
            weaponState.shotsThisBurst = 0;
            weaponState.burstTimeout.Reset();
            onBurstEnded?.Invoke(this);
        }

        /// <summary>
        /// Gets the ray used in hitscan
        /// </summary>
        /// <returns>The ray.</returns>
        Ray GetRay()
        {
            Critter critter = controller.owner;
            if (critter.isHero)
            {
                // The hero aims through the centre of the screen. Other critters aim from their
                // centre of mass along their look direction.
                return ServiceLocator.Get<CameraManager>().herocam.ViewportPointToRay(Vector3.one * 0.5f);
            }
            else
            {
                return new Ray(critter.fps.centerOfMass, critter.input.lookDirection);
            }
        }

        /// <summary>
        /// Updates the hitscan component of the weapon system to determine where it hits (if it hits)
        /// </summary>
        private void UpdateHitscan()
        {
            ray = GetRay();
            lookaheadTarget = ray.origin + ray.direction * weapon.maxDistance;

            isHit = Physics.Raycast(ray, out hitinfo, weapon.maxDistance, CollisionMask.Hitscan, QueryTriggerInteraction.Ignore);
            // A miss is turned into a fake hit at maxDistance, so the point, distance and normal
            // are always usable.
            hitinfo = ExtendHit(isHit, hitinfo);
            
            // The unscattered aim is kept, because gizmos, muzzle effects and blast direction use
            // it.
            raw_ray = ray;
            raw_hitinfo = hitinfo;
            raw_isHit = isHit;

            if (weapon.scatterAmount > 0f)
            {
                // Each axis gets Perlin noise in the range -0.5 to 0.5, times scatterAmount. The
                // offset is applied at the hit point, so the spread is a fixed size in world units
                // at any range. It changes smoothly over time and with the shooter's position.
                Vector3 scatterVector = new Vector3(
                        Mathf.PerlinNoise(ray.origin.x * weapon.scatterPerlinScale, Time.time * weapon.scatterPerlinShift) - 0.5f,
                        Mathf.PerlinNoise(ray.origin.y * weapon.scatterPerlinScale, Time.time * weapon.scatterPerlinShift) - 0.5f,
                        Mathf.PerlinNoise(ray.origin.z * weapon.scatterPerlinScale, Time.time * weapon.scatterPerlinShift) - 0.5f
                    ) * weapon.scatterAmount;

                Vector3 scatteredDir = ((hitinfo.point + scatterVector) - ray.origin).normalized;
                Ray scatteredRay = new Ray(ray.origin, scatteredDir);
                RaycastHit scatteredInfo = default;
                bool scatteredIsHit = Physics.Raycast(scatteredRay, out scatteredInfo, weapon.maxDistance, CollisionMask.Hitscan, QueryTriggerInteraction.Ignore);
                ray = scatteredRay;
                scatteredInfo = ExtendHit(scatteredIsHit, scatteredInfo);

                hitinfo = scatteredInfo;
                isHit = scatteredIsHit;
            }

            if (weapon.penetrate)
            {
                penetrateCount = 0;

                // The penetration cast uses the scattered ray. Its hits arrive in no set order, so
                // they are sorted by distance.
                int numPenetratedHits =  Physics.RaycastNonAlloc(ray, penetrateCache, weapon.maxDistance, CollisionMask.Hitscan, QueryTriggerInteraction.Ignore);

                Array.Sort(penetrateCache, 0, numPenetratedHits, Comparer<RaycastHit>.Create((a,b) => a.distance.CompareTo(b.distance)));
                
                for (int i = 0; i < numPenetratedHits; i++)
                {
                    RaycastHit hit = penetrateCache[i];
                    if (hit.collider)
                    {
                        penetrateCount++;
                        // A hit on layer 0 stops penetration. That hit is counted and blasted, but
                        // nothing beyond it is.
                        if (hit.collider.gameObject.layer == CollisionLayer.Default)
                        {
                            hitinfo = hit;
                            break;
                        }
                    }
                }
            }

            onHitscanUpdate?.Invoke(this);
        }

        /// <summary>
        /// The fake point is built from the field ray, so it is set to the ray that was cast before
        /// the call.
        /// </summary>
        RaycastHit ExtendHit(bool isHit, RaycastHit hitinfo)
        {
            if (!isHit)
            {
                hitinfo.distance = weapon.maxDistance;
                hitinfo.point = ray.origin + ray.direction * weapon.maxDistance;
                hitinfo.normal = -ray.direction;
            }
            return hitinfo;
        }

        /// <summary>
        /// Fires a projectile.
        /// </summary>
        void FireProjectile()
        {
            Projectile projectile = GameObject.Instantiate(weapon.projectile.fab).GetComponent<Projectile>();
            Vector3 lookDir = ray.direction;
            Vector3 launchVelocity = Vector3.zero;
            Quaternion launchRotation = Quaternion.identity; 

            if (weapon.projectile.hitscan)
            {
                // A hitscan projectile spawns at the hit point, facing away along the surface
                // normal, with no velocity.
                launchRotation = Quaternion.LookRotation(hitinfo.normal, Vector3.up);
                projectile.transform.position = hitinfo.point + launchRotation * weapon.projectile.launchPositionOffset;
                projectile.transform.rotation = launchRotation;
                launchVelocity = Vector3.zero;
            }
            else
            {
                launchRotation = Quaternion.LookRotation(lookDir, Vector3.up);
                projectile.transform.position = ray.origin + launchRotation * weapon.projectile.launchPositionOffset;
                projectile.transform.rotation = launchRotation;
                // Only the part of the owner's velocity along the aim is inherited, scaled by
                // inheritVelocity.
                Vector3 inheritedVelocity = Vector3.Project(controller.owner.fps.velocity, ray.direction) * weapon.projectile.inheritVelocity;
                launchVelocity = lookDir * weapon.projectile.launchVelocity + inheritedVelocity;
            }
            projectile.transform.localScale = Vector3.one;

            projectile.Launch(controller, weapon.projectile, weapon.blast, launchVelocity);
        }
        
        /// <summary>
        /// Fires hitscan
        /// </summary>
        void FireHitscan()
        {
            if (weapon.penetrate)
            {
                crittersPenetrated.Clear();
                for (int i = 0; i < penetrateCount; i++)
                {
                    RaycastHit hit = penetrateCache[i];
                    // Hits without a rigidbody or Critter are always blasted. Only critter hits
                    // are de-duplicated.
                    Critter penetratedCritter = hit.rigidbody?.GetComponent<Critter>();
                    if (penetratedCritter)
                    {
                        if (crittersPenetrated.Contains(penetratedCritter))
                        {
                            continue;
                        }
                        crittersPenetrated.Add(penetratedCritter);
                    }
                    Blast(weapon.blast, hit.point);
                }
            }
            else
            {
                Blast(weapon.blast, hitinfo.point);   
            }
        }
        
        /// <summary>
        /// Fires the muzzleblast.
        /// </summary>
        void FireMuzzleblast()
        {
            Blast(weapon.muzzleblast, muzzleBlastPosition);
        }
        
        /// <summary>
        /// Fires the muzzlespawn.
        /// </summary>
        void FireMuzzlespawn()
        {
            GameObject.Instantiate(weapon.muzzlespawn, muzzleSpawnPosition, Quaternion.LookRotation(ray.direction, Vector3.up));
        }

        /// <summary>
        /// The blast direction is always the unscattered aim, even when the point came from the
        /// scattered ray.
        /// </summary>
        void Blast(BlastConfig blast, Vector3 p)
        {
            new BlastEvent(blast, p, raw_ray.direction, controller.owner.isHero).Invoke();
        }
    }
}
