/*
 * Drives a Rigidbody-based first-person character. Each fixed step runs sensing passes (ground,
 * altitude, walls), derives movement flags, then applies drag, friction material, fuel, gravity,
 * jumps, hover, wallrun, momentum and walk forces in that order. Later passes read flags set
 * earlier in the same step, so the FixedUpdate order carries meaning. Look input runs per frame in
 * Update: the body takes the yaw and the camera target takes the pitch. Cooldowns and durations
 * are Timeout objects sized from the owner's config, and static events broadcast state changes
 * while weapon, blast, shockwave and pickup events feed impulses or fuel back in.
 */
using UnityEngine;
using System;

namespace quicken
{
    /// <summary>
    /// The Critter on the same object supplies config, input and health, and RequireComponent keeps
    /// one present for Awake's lookup.
    /// </summary>
    [RequireComponent(typeof(Critter))]
    public class FPSController : MonoBehaviour, IRecordable
    {
        public enum JumpType
        {
            GroundJump,
            AirJump,
            WallJump,
            TrampoulineJump
        }

        /// <summary>
        /// These events are static and shared by every controller, so each handler receives the
        /// controller that raised it; the enter and exit events fire only when their flag changes.
        /// </summary>
        public static event Action<FPSController, JumpType> onJump;
        /// <summary>
        /// Raised from ResetJumpCounters, which Jumping calls on every fixed step spent grounded,
        /// so it fires repeatedly while standing.
        /// </summary>
        public static event Action<FPSController> onJumpReset;
        public static event Action<FPSController> onGroundEnter;
        public static event Action<FPSController> onGroundExit;
        /// <summary>
        /// Raised when movement input starts while not sprinting, which includes a sprint ending
        /// with movement still held.
        /// </summary>
        public static event Action<FPSController> onWalk;
        public static event Action<FPSController> onSprintEnter;
        public static event Action<FPSController> onSprintExit;
        public static event Action<FPSController> onWallEnter;
        public static event Action<FPSController> onWallExit;
        /// <summary>
        /// Compared with the squared length of the look axis, so it matches an axis length of 0.1.
        /// </summary>
        const float _lookInputThreshold = 0.01f;
        /// <summary>
        /// Its center is the origin of the ground checks, Friction swaps its material each step,
        /// and Awake reads its starting dynamic friction.
        /// </summary>
        [SerializeField()] SphereCollider feet = default;

        /// <summary>
        /// Receives pitch as its local rotation and eye level as its local position; its forward is
        /// the aim and the frame for camera-relative forces.
        /// </summary>
        [Tooltip("The follow target set in the Cinemachine Virtual Camera that the camera will follow")]
        public Transform cameraTarget = default;

        /// <summary>
        /// Most of these flags are rewritten each fixed step by the check and state passes, so
        /// values set from outside last at most one step.
        /// </summary>
        [Header("State")]
        public bool isGrounded = default;
        public bool isWallNearbyInFront = default;
        public bool isWallNearby = default;
        public bool isWallNearbyOnLeft = default;
        public bool isWallNearbyOnRight = default;
        public bool isWalking = default;
        public bool isSprinting = default;
        public bool isStopping = default;
        public bool isSliding = default;
        public bool isClimbing = default;
        public bool canWallrun = default;
        public bool isWallrunning = default;
        public bool canWalljump = default;
        /// <summary>
        /// Set by every jump and cleared only on a step with jump released, so air and wall jumps
        /// need a fresh press; ground jumps do not check it.
        /// </summary>
        public bool isJumpHeld = default;
        float _targetPitch = default;
        float _targetYaw = default;
        /// <summary>
        /// Both counts are zeroed on every grounded step and compared against config.airJumps and
        /// config.wallJumps.
        /// </summary>
        int _airjumpsUsed = default;
        int _walljumpsUsed = default;
        /// <summary>
        /// Normal of the nearer side wall and the along-wall direction that faces the way the body
        /// looks, both recomputed in each WallCheck.
        /// </summary>
        Vector3 _wallrunNormal = default;
        Vector3 _wallrunForward = default;
        /// <summary>
        /// Result of the slide raycast; its normal is forced to up on a miss, and WalkAndStrafe and
        /// Trimping use it as the ground plane.
        /// </summary>
        RaycastHit groundHitInfo = default;
        /// <summary>
        /// Cooldown timers are Reset when their action happens and burned on later steps until
        /// isCompleted; duration timers are Reset and then burned while the action lasts.
        /// </summary>
        Timeout _jumpTimeout = default;
        Timeout _fallTimeout = default;
        Timeout _climbTimeout = default;
        Timeout _wallrunDurationTimeout = default;
        Timeout _wallrunCooldownTimeout = default;
        Timeout _bunnyhopTimeout = default;
        Timeout _sprintTimeout = default;
        Timeout _momentumClearTimeout = default;
        /// <summary>
        /// Friction estimate used by WalkAndStrafe, taken from the material present at Awake even
        /// after Friction swaps it.
        /// </summary>
        float cachedDynamicFriction = default;

        public new Rigidbody rigidbody { get; private set; } = default;

        public Critter owner { get; private set; } = default;
        public CapsuleCollider capsule { get; private set; } = default;
        /// <summary>
        /// Read through the owner on each access, so it always reflects the Critter's current
        /// config object.
        /// </summary>
        public FPSControllerConfig config { get { return owner.config.movement; } }
        public float altitude { get; private set; } = default;
        public int airjumpsRemaining { get { return config.airJumps - _airjumpsUsed; } }
        public int walljumpsRemaining { get { return config.wallJumps - _walljumpsUsed; } }
        public float momentum { get; private set; } = default;
        /// <summary>
        /// Sprinting burns it, every other step regenerates it, and MovementStates allows sprint
        /// only while it is inProgress.
        /// </summary>
        public Timeout fuel { get; private set; } = default;

        public FPSInputState input { get { return owner.input; } }
        public Vector3 position { get { return transform.position; } }
        public Vector3 velocity { get { return rigidbody.velocity; } }
        /// <summary>
        /// Velocity with Y zeroed; its magnitude is the speed used by the momentum, walk and trimp
        /// calculations.
        /// </summary>
        public Vector3 horizontalVelocity { get { return Vector3.Scale(velocity, new Vector3(1, 0, 1)); } }
        public Vector3 aim { get { return cameraTarget.forward; } }

        public Vector3 centerOfMassLocal { get { return capsule.center; } }
        /// <summary>
        /// Adds the local offset straight onto the world position, without TransformPoint, so
        /// rotation and scale are not applied.
        /// </summary>
        public Vector3 centerOfMass { get { return transform.position + centerOfMassLocal; } }

        /// <summary>
        /// Half the capsule height above its center; a center of (0,1,0) and height 2 give (0,2,0).
        /// </summary>
        public Vector3 topLocal { get { return capsule.center + Vector3.up * (capsule.height / 2); } }
        public Vector3 top { get { return transform.position + topLocal; } }
        Vector3 _groundCheckPosition { get { return transform.position + feet.center; } }

        public Vector3 ClosestPoint(Vector3 p)
        {
            return capsule.ClosestPoint(p);
        }

        /// <summary>
        /// Draws the velocity ray and the last ground normal, and only when IsGizmoCamera returns
        /// true.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!this.IsGizmoCamera())
                return;

            // capsule is cached only in Awake, so this check skips the velocity ray until then.
            if (capsule)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawRay(centerOfMass, velocity);
            }
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(groundHitInfo.point, groundHitInfo.normal);
        }

        void OnDrawGizmosSelected()
        {
            if (!this.IsGizmoCamera())
                return;

            if (capsule)
            {
                Color green = new Color(0, 1, 0, 0.35f);
                Color red = new Color(1, 0, 0, 0.35f);
                Gizmos.color = isGrounded ? green : red;
                // Green while grounded and red otherwise, drawn at the same sphere GroundedCheck
                // tests.
                Gizmos.DrawSphere(_groundCheckPosition, config.groundCheckRadius);
                Gizmos.color = Color.blue;
                Gizmos.DrawRay(transform.TransformPoint(capsule.center), _wallrunForward * 3f);
            }
        }

        /// <summary>
        /// Must run before Start and FixedUpdate, which use these fields; each Timeout gets its
        /// length through a lambda reading config, and the last line deactivates the object unless
        /// the Game scene is active.
        /// </summary>
        void Awake()
        {
            // cacheing hard starts here
            owner = GetComponent<Critter>();
            capsule = GetComponent<CapsuleCollider>();
            rigidbody = GetComponent<Rigidbody>();
            _jumpTimeout = new Timeout(() => config.jumpCooldown);
            _fallTimeout = new Timeout(() => config.jumpExtension);
            _climbTimeout = new Timeout(() => config.climbDuration);
            _wallrunDurationTimeout = new Timeout(() => config.wallrunDuration);
            _wallrunCooldownTimeout = new Timeout(() => config.wallrunCooldown);
            _bunnyhopTimeout = new Timeout(() => config.bunnyhopInputWindow);
            _sprintTimeout = new Timeout(() => config.sprintCooldown);
            _momentumClearTimeout = new Timeout(() => config.momentumClearTolerance);
            fuel = new Timeout(() => config.fuelTotal);
            // cacheing hard ends here

            // cacheing (non-critical) starts here
            cachedDynamicFriction = feet.material.dynamicFriction;
            // cacheing (non-critical) ends here

            gameObject.SetActive(AppNavigator.IsActive(SceneID.Game));
        }

        void Start()
        {
            // Registers for replay Capture and Restore; OnDestroy unsubscribes.
            ServiceLocator.Get<ReplayManager>().Subscribe(this);
            // Seeds yaw from the placed rotation so the first CameraRotation keeps the spawn
            // heading.
            _targetYaw = transform.rotation.eulerAngles.y;
            fuel.Reset();
        }

        void OnDestroy()
        {
            // Checked first so that destruction does not call Get when no ReplayManager is
            // available.
            if (ServiceLocator.Available<ReplayManager>())
                ServiceLocator.Get<ReplayManager>().Unsubscribe(this);
        }

        void OnEnable()
        {
            // Handlers exist only while enabled, so a disabled controller ignores shots, blasts,
            // shockwaves and pickups.
            WeaponFire.onBurstStarted += OnBurst;
            WeaponFire.onFire += OnFire;
            BlastEvent.onInvoke += OnBlast;
            Shockwave.onInvoke += OnShockwave;
            Collectible.onCollected += OnCollected;
        }

        void OnDisable()
        {
            WeaponFire.onBurstStarted -= OnBurst;
            WeaponFire.onFire -= OnFire;
            BlastEvent.onInvoke -= OnBlast;
            Shockwave.onInvoke -= OnShockwave;
            Collectible.onCollected -= OnCollected;
        }

        /// <summary>
        /// MovementStates needs this step's ground and wall flags, Fuel needs isSprinting, and
        /// WalkAndStrafe comes last to use momentum and the ground normal set earlier.
        /// </summary>
        void FixedUpdate()
        {
            GroundedCheck();
            AltitudeCheck();
            WallCheck();
            MovementStates();
            Drag();
            Friction();
            Fuel();
            Gravity();
            Jumping();
            Hover();
            Wallrun();
            Momentum();
            WalkAndStrafe();
        }

        /// <summary>
        /// Look is applied every rendered frame, outside the physics step, writing
        /// transform.rotation directly.
        /// </summary>
        private void Update()
        {
            CameraRotation();
            CameraPosition();
        }

        private void OnFire(WeaponFire obj)
        {
            // Weapon events fire for every shooter, so kickback applies only to shots whose
            // controller has this owner.
            if (owner == obj.controller.owner)
                AddForceRelativeToCamera(obj.weapon.kickbackPerShot, ForceMode.Impulse);
        }

        private void OnBurst(WeaponFire obj)
        {
            if (owner == obj.controller.owner)
                AddForceRelativeToCamera(obj.weapon.kickbackPerBurst, ForceMode.Impulse);
        }

        private void OnBlast(BlastEvent blast)
        {
            // With friendly fire off, a blast from the same side as this owner is ignored: a hero
            // blast leaves the hero alone but still pushes non-heroes.
            if (!blast.config.allowFriendlyFire && blast.causedByHero == owner.isHero)
                return;
            if (!blast.HasLOS(capsule))
                return;
            blast.ApplyImpulse(rigidbody, blast.epicenter, blast.direction);
        }

        private void OnShockwave(Shockwave obj)
        {
            // Only a shockwave containing the capsule blasts, centered on this body's center of
            // mass.
            if (obj.Contains(capsule))
                obj.Blast(centerOfMass);
        }

        /// <summary>
        /// SyncTransforms pushes the new position into the physics scene at once, so queries made
        /// before the next step see it; velocity is unchanged.
        /// </summary>
        public void Teleport(Vector3 position)
        {
            transform.position = position;
            Physics.SyncTransforms();
        }

        public void ClearVelocity()
        {
            // A velocity change equal to minus the current velocity brings it to zero.
            rigidbody.AddForce(-rigidbody.velocity, ForceMode.VelocityChange);
        }

        public void AddForceRelativeToCamera(Vector3 force, ForceMode mode)
        {
            // TransformVector maps the vector out of camera-target space, so a kickback of
            // (0,0,-5) pushes away from the aim, pitch included.
            rigidbody.AddForce(cameraTarget.TransformVector(force), mode);
        }
        void MovementStates()
        {
            // Only the XZ components of the move vector count as movement here.
            bool moveAxesActive = input.move.XZ() != Vector3.zero;
            // On a miss the normal is set to up, so airborne steps never read as sliding and later
            // projections use a flat plane.
            if (!Physics.Raycast(_groundCheckPosition, Vector3.down, out groundHitInfo, config.slideCheckDistance, CollisionMask.Ground))
            {
                groundHitInfo.normal = Vector3.up;
            }
            // With slopeLimit 45, a 50 degree surface under the feet sets isSliding.
            isSliding = (Vector3.Angle(Vector3.up, groundHitInfo.normal) > config.slopeLimit);
            // A right wall gives 1, otherwise -1; with a wall on the right, a strafe of -0.5 has
            // the other sign and cancels the wallrun.
            int intendedWallrunDirection = isWallNearbyOnRight ? 1 : -1;
            bool isStrafingAwayFromWall = (input.strafe != 0 && !(Mathf.Sign(input.strafe) == Mathf.Sign(intendedWallrunDirection)));
            bool wasWallrunning = isWallrunning;
            // Needs air, a side wall, wallrun duration left (each jump restores it) and a finished
            // cooldown; isWallrunning also needs forward walk input.
            canWallrun = !isGrounded && isWallNearby && _wallrunDurationTimeout.inProgress && _wallrunCooldownTimeout.isCompleted;
            isWallrunning = (canWallrun && input.walk > 0 && !isStrafingAwayFromWall);
            canWalljump = (!isGrounded && isWallNearby);
            if (wasWallrunning && !isWallrunning)
            {
                _wallrunCooldownTimeout.Reset();
            }
            bool wasSprinting = isSprinting;
            // Running out of fuel or starting the cooldown ends sprint just like releasing the
            // key.
            isSprinting = input.sprint && moveAxesActive && fuel.inProgress && _sprintTimeout.isCompleted;
            if (!wasSprinting && isSprinting)
            {
                onSprintEnter?.Invoke(this);
            }
            if (wasSprinting && !isSprinting)
            {
                _sprintTimeout.Reset();
                onSprintExit?.Invoke(this);
            }
            // Exit resets the cooldown and it counts down only on non-sprint steps, so the full
            // cooldown passes after each sprint.
            if (!isSprinting)
            {
                _sprintTimeout.Burn();
            }
            bool currentIsWalking = moveAxesActive && !isSprinting;
            if (!isWalking && currentIsWalking)
            {
                onWalk?.Invoke(this);
            }
            isWalking = currentIsWalking;
            // Walking and sprinting both need movement, so isStopping means no movement input;
            // Friction then picks the stop material.
            isStopping = !isWalking && !isSprinting;
        }

        void Fuel()
        {
            Vector3 intent = input.move.XZ();
            if (isSprinting)
            {
                // The burn amount is stick deflection clamped to 0..1, so 0.5 for half deflection
                // and 1 for a diagonal keyboard vector of length 1.41.
                float intensity = (intent.magnitude).Clamp01();
                fuel.Burn(intensity);
            }
            else
            {
                float fuelTimeToRegen = isGrounded ? config.fuelTimeToRegenGrounded : config.fuelTimeToRegenAerial;
                // The regen argument is fuelTotal over the regen time, e.g. 10 over 5 seconds
                // gives 2.
                fuel.Regen(config.fuelTotal / fuelTimeToRegen);
            }
        }

        void OnCollected(Collectible collectible, Critter collector)
        {
            if (collector == owner && collectible.collectibleType == Collectible.CollectibleType.Fuel)
                fuel.AdjustWithoutMultipleByDeltaTime(collectible.amount);
        }

        /// <summary>
        /// Negative amounts burn their magnitude and others regenerate, e.g. -3 burns 3.
        /// </summary>
        public void ChangeFuel(float amount)
        {
            if (amount < 0)
                fuel.Burn(-amount);
            else
                fuel.Regen(amount);
        }
        void GroundedCheck()
        {
            bool wasGrounded = isGrounded;
            // Triggers are ignored, so trigger volumes on the ground layer do not count as floor.
            isGrounded = Physics.CheckSphere(_groundCheckPosition, config.groundCheckRadius, CollisionMask.Ground, QueryTriggerInteraction.Ignore);

            if (!wasGrounded && isGrounded)
            {
                onGroundEnter?.Invoke(this);
            }

            if (wasGrounded && !isGrounded)
            {
                onGroundExit?.Invoke(this);
            }
        }

        void AltitudeCheck()
        {
            // Subtracts capsule.center.y, e.g. a measure of 1.5 with center y 1 gives altitude
            // 0.5.
            altitude = FPSUtils.MeasureAltitude(centerOfMass) - capsule.center.y;
        }

        void WallCheck()
        {
            // Rays start at half the local capsule center, transformed to world; center (0,1,0)
            // casts from 0.5 above the origin.
            Vector3 capsuleCenterWorld = transform.TransformPoint(Vector3.Lerp(Vector3.zero, capsule.center, 0.5f));
            // Range is counted from the capsule axis, so the radius is added to reach
            // wallCheckDistance past the surface.
            float maximumWallCheckDistance = capsule.radius + config.wallCheckDistance;
            isWallNearbyInFront = Physics.Raycast(capsuleCenterWorld, transform.forward, maximumWallCheckDistance, CollisionMask.Ground, QueryTriggerInteraction.Ignore);
            RaycastHit leftRaycastHit = default, rightRaycastHit = default;
            bool wasWallNearby = isWallNearby;
            isWallNearbyOnLeft = Physics.Raycast(capsuleCenterWorld, -transform.right, out leftRaycastHit, maximumWallCheckDistance, CollisionMask.Ground, QueryTriggerInteraction.Ignore);
            isWallNearbyOnRight = Physics.Raycast(capsuleCenterWorld, transform.right, out rightRaycastHit, maximumWallCheckDistance, CollisionMask.Ground, QueryTriggerInteraction.Ignore);
            isWallNearby = isWallNearbyOnLeft || isWallNearbyOnRight;
            // A side without a hit takes the maximum range so the side that hit is chosen; with no
            // hit at all, the right hit's default zero normal is used.
            float leftWallDistance = isWallNearbyOnLeft ? leftRaycastHit.distance : maximumWallCheckDistance;
            float rightWallDistance = isWallNearbyOnRight ? rightRaycastHit.distance : maximumWallCheckDistance;
            _wallrunNormal = (leftWallDistance < rightWallDistance) ? leftRaycastHit.normal : rightRaycastHit.normal;
            // Wall normal +X gives (0,0,1); facing -Z, the check below flips it to (0,0,-1) so it
            // points the way the body faces.
            _wallrunForward = Vector3.Cross(_wallrunNormal, transform.up);
            if (Vector3.Dot(transform.forward, _wallrunForward) < Vector3.Dot(transform.forward, -_wallrunForward))
            {
                _wallrunForward *= -1;
            }

            if (!wasWallNearby && isWallNearby)
            {
                onWallEnter?.Invoke(this);
            }

            if (wasWallNearby && !isWallNearby)
            {
                onWallExit?.Invoke(this);
            }
        }

        void Drag()
        {
            // Drag acts on horizontal speed only, e.g. airDrag 0.5 at 10 units/s gives 5 units/s²
            // opposing motion.
            float dragMult = config.airDrag;
            Vector3 dragForce = -Vector3.Scale(velocity, new Vector3(1, 0, 1)) * dragMult;
            rigidbody.AddForce(dragForce, ForceMode.Acceleration);
        }

        void Friction()
        {
            // Sliding clears the material; otherwise the stop, sprint or walk material is chosen
            // in that priority.
            feet.material = isSliding ? null : isStopping ? config.stopPhysics : isSprinting ? config.sprintPhysics : config.walkPhysics;
        }

        void Momentum()
        {
            // A grounded, non-sliding, non-sprinting step counts down the tolerance, so short
            // ground contacts between hops keep momentum.
            if (isGrounded && !isSliding && !isSprinting)
            {
                _momentumClearTimeout.Burn();
                if (_momentumClearTimeout.isCompleted)
                {
                    momentum = 0f;
                }
                return;
            }

            // Momentum 0 at speed 14 with sprintSpeed 10 becomes 4; next step 14-10-4 is 0, so it
            // decays, e.g. to 3.9.
            _momentumClearTimeout.Reset();
            momentum = Mathf.Max(0f, momentum - Time.deltaTime * config.momentumDegradation, horizontalVelocity.magnitude - config.sprintSpeed - momentum);
        }

        void WalkAndStrafe()
        {
            // Unit-length intent in body space, or zero with no input, which makes the final force
            // zero.
            Vector3 intent = (transform.right * input.strafe + transform.forward * input.walk).normalized;
            // Blends total speed and speed along intent, e.g. factor 0.5 with 10 total and 6 along
            // intent gives 8.
            float speed = Mathf.Lerp(horizontalVelocity.magnitude, Vector3.Project(horizontalVelocity, intent).magnitude, config.projectVelocityOnIntent);
            float targetSpeed = isSprinting ? config.sprintSpeed : config.walkSpeed;
            targetSpeed += momentum;

            // At or below the health threshold, the target speed is scaled, momentum included.
            if (config.criticalDamageMovementSpeedModifierEnabled && owner != null && owner.mort != null && owner.mort.healthPercent <= config.criticalDamageMovementPercentThreshold)
            {
                targetSpeed *= config.criticalDamageSpeedModificationPercent;
            }
            float timeToTopSpeed = isSprinting ? config.timeToTopSprintSpeed : config.timeToTopWalkSpeed;
            // Acceleration cap, e.g. target 8 over 0.4 s gives 20, or 0.4 per 0.02 s step once
            // multiplied by deltaTime below.
            float maxForceToApply = targetSpeed / timeToTopSpeed;
            // Drag and an estimated ground friction loss are added to the target so the push makes
            // up for them.
            float airResistance = speed * config.airDrag * Time.deltaTime;
            float frictionDragForce = (isGrounded ? cachedDynamicFriction * 2.1f : 0) * speed * Time.deltaTime;
            // Target 8, speed 7.8 and losses 0.1 give 0.3, under the cap; a negative result is
            // clamped to 0, so this push never brakes.
            float speedToApply = targetSpeed + airResistance + frictionDragForce - speed;
            Vector3 forceToApply = intent * Mathf.Clamp(speedToApply, 0, maxForceToApply * Time.deltaTime);
            // Projected onto the ground plane to follow slopes; on slide slopes any force with an
            // upward part is dropped.
            forceToApply = Vector3.ProjectOnPlane(forceToApply, groundHitInfo.normal);
            if (isSliding && forceToApply.y > 0)
                forceToApply *= 0;
            rigidbody.AddForce(forceToApply, ForceMode.VelocityChange);
        }

        void Wallrun()
        {
            // Pushes along, up and into the wall while burning run duration; otherwise the wallrun
            // cooldown burns.
            if (isWallrunning)
            {
                rigidbody.AddForce(_wallrunForward * config.wallrunForwardAcceleration, ForceMode.Acceleration);
                rigidbody.AddForce(transform.up * config.wallrunUpwardAcceleration, ForceMode.Acceleration);
                rigidbody.AddForce(-_wallrunNormal * config.wallrunWallwardAcceleration, ForceMode.Acceleration);
                _wallrunDurationTimeout.Burn();
            }
            else
            {
                _wallrunCooldownTimeout.Burn();
            }
        }

        void Gravity()
        {
            // Climbing needs air, a wall ahead and climb time left; Jumping restores climb time on
            // every grounded step.
            isClimbing = !isGrounded && isWallNearbyInFront && _climbTimeout.inProgress;
            if (isClimbing)
            {
                _climbTimeout.Burn();
                rigidbody.AddForce(Vector3.up * config.climbBoost, ForceMode.Acceleration);
                ApplyGravity(config.climbGravityMultiplier);
            }
            else if (input.jump && _fallTimeout.inProgress)
            {
                // Holding jump while the fall extension lasts skips gravity for the step,
                // lengthening the rise; each jump restarts the extension.
                _fallTimeout.Burn();
            }
            else
            {
                ApplyGravity(1);
            }
        }

        void Jumping()
        {
            // The jump cooldown counts down on every step regardless of state.
            _jumpTimeout.Burn();
            if (!input.jump)
            {
                isJumpHeld = false;
            }
            // The bunnyhop window is reset on every airborne step and burned on ground, so it is
            // inProgress only just after landing.
            if (isGrounded)
            {
                _climbTimeout.Reset();
                _bunnyhopTimeout.Burn();
                ResetJumpCounters();
                // Ground jumps ignore isJumpHeld, so holding jump jumps again on landing once the
                // cooldown ends.
                if (input.jump && _jumpTimeout.isCompleted)
                {
                    Trimping();
                    Jump(JumpType.GroundJump);
                    // Jumping within the window after landing adds the bunnyhop boost.
                    if (_bunnyhopTimeout.inProgress && (config.allowBunnyhopWhileSprinting || !isSprinting))
                    {
                        Bunnyhop();
                    }
                }
            }
            else if (canWalljump)
            {
                // While canWalljump, the branch allows only wall jumps, so no air jump is taken
                // beside a wall.
                if (input.jump && _jumpTimeout.isCompleted && !isJumpHeld && _walljumpsUsed < config.wallJumps)
                {
                    Walljump();
                }
            }
            else
            {
                _bunnyhopTimeout.Reset();
                if (input.jump && _jumpTimeout.isCompleted && !isJumpHeld && _airjumpsUsed < config.airJumps)
                {
                    _airjumpsUsed++;
                    Jump(JumpType.AirJump);
                }
            }
        }
        void Hover()
        {
            // Drives vertical speed toward input.hover times hoverSpeed, reduced at critical
            // health; zero skips the pass.
            float finalHoverSpeed = config.hoverSpeed;
            if (config.criticalDamageHoverSpeedModifierEnabled && owner != null && owner.mort != null && owner.mort.healthPercent <= config.criticalDamageHoverPercentThreshold)
            {
                finalHoverSpeed *= config.criticalDamageHoverSpeedModificationPercent;
            }
            if (finalHoverSpeed == 0)
                return;

            float speed = rigidbody.velocity.y;
            float airResistance = speed * config.airDrag * Time.deltaTime;
            float targetSpeed = input.hover * finalHoverSpeed + airResistance;

            float speedToApply = targetSpeed - speed;
            float timeToTopSpeed = config.timeToTopHoverSpeed;
            float maxForceToApply = targetSpeed / timeToTopSpeed;
            // Hover 1, hoverSpeed 5, vertical speed 0 and time 0.5 give target 5, cap 10, so 0.2
            // per 0.02 s step, then signed by the input.
            float forceToApply = Mathf.Clamp(speedToApply, 0, maxForceToApply * Time.deltaTime);
            Vector3 deadzoned = (Mathf.Sign(input.hover) * forceToApply) * Vector3.up;
            rigidbody.AddForce(deadzoned, ForceMode.VelocityChange);
            if (input.hover > 0)
            {
                // Upward hover also cancels one unit of gravity on top of what Gravity applied
                // this step.
                ApplyGravity(-1);
            }
        }

        void ApplyGravity(float mult)
        {
            // Acceleration, so mass is ignored; a negative mult pushes up.
            rigidbody.AddForce(Vector3.down * config.gravity * mult, ForceMode.Acceleration);
        }

        /// <summary>
        /// On ground, turns horizontal speed into lift when moving into a slope and into extra
        /// forward speed when moving down one: a dot of -0.25 gives upwardsFactor 0.5, -0.5 or
        /// lower gives 1, and flat ground gives 0 for both.
        /// </summary>
        void Trimping()
        {
            Vector3 XZVelocity = horizontalVelocity;
            Vector3 forwardDir = XZVelocity.normalized;
            float forwardSpeed = XZVelocity.magnitude;
            Vector3 groundNormal = groundHitInfo.normal;
            float healthyFullspeedThresholdDot = Vector3.Dot(forwardDir, groundNormal);
            float upwardsFactor = Mathf.InverseLerp(0, -0.5f, healthyFullspeedThresholdDot);
            float downwardsFactor = Mathf.InverseLerp(0, 0.5f, healthyFullspeedThresholdDot);
            rigidbody.AddForce(Vector3.up * forwardSpeed * upwardsFactor * config.upwardTrimp, ForceMode.VelocityChange);
            rigidbody.AddForce(forwardDir * forwardSpeed * downwardsFactor * config.downwardTrimp, ForceMode.VelocityChange);
        }

        void Jump(JumpType jumpType)
        {
            // A sprinting jump uses leapHeight.
            float height = isSprinting ? config.leapHeight : config.jumpHeight;
            Jump(height, jumpType);
        }

        public void Jump(float height, JumpType jumpType)
        {
            isJumpHeld = true;
            // Each jump restores wallrun duration and the fall extension and starts the jump
            // cooldown.
            _wallrunDurationTimeout.Reset();
            _fallTimeout.Reset();
            _jumpTimeout.Reset();
            // Cancels downward speed first so height doesn't depend on falling speed, e.g. falling
            // at -4 adds +4.
            float overstepVelocityMagnitude = Mathf.Abs(Mathf.Min(0, rigidbody.velocity.y));
            rigidbody.AddForce(Vector3.up * overstepVelocityMagnitude, ForceMode.VelocityChange);
            // From v = sqrt(2gh): height 2 and gravity 9.81 give about 6.26.
            Vector3 jumpVector = Vector3.up * Mathf.Sqrt(height * 2f * config.gravity);
            rigidbody.AddForce(jumpVector, ForceMode.VelocityChange);

            onJump?.Invoke(this, jumpType);
        }

        public void ResetJumpCounters()
        {
            _airjumpsUsed = 0;
            _walljumpsUsed = 0;
            onJumpReset?.Invoke(this);
        }

        void Bunnyhop()
        {
            Vector3 forward = transform.forward.XZ().normalized;
            // Move input is rotated into world space by the body; boosts go along input and along
            // current velocity, whose vertical part is included.
            Vector3 intent = transform.TransformDirection(input.move.XZ()).normalized;
            Vector3 momentumDir = rigidbody.velocity.normalized;
            rigidbody.AddForce(intent * config.bunnyBoostInputDirection, ForceMode.VelocityChange);
            rigidbody.AddForce(momentumDir * config.bunnyBoostVelocityDirection, ForceMode.VelocityChange);
        }

        void Walljump()
        {
            // Counted before Jump, as the air jump is, so onJump listeners see it used; Jump also
            // marks jump as held so the same press cannot chain another wall jump.
            _walljumpsUsed++;
            // Pushes away from the nearer wall before the vertical jump.
            rigidbody.AddForce(_wallrunNormal * config.wallJumpImpulse, ForceMode.VelocityChange);
            Jump(config.wallJumpHeight, JumpType.WallJump);
        }

        void CameraRotation()
        {
            // The hero steers by look deltas; other critters face input.lookDirection, or their
            // current forward when it is zero.
            float lookSpeed = ServiceLocator.Get<UserSettings>().lookspeed;
            if (owner.isHero)
            {
                var lookAxis = input.lookAxis;
                if (lookAxis.sqrMagnitude >= _lookInputThreshold)
                {
                    _targetPitch += input.lookAxis.y * lookSpeed;
                    _targetPitch = ClampAngle(_targetPitch, config.lookPitchBottom, config.lookPitchTop);
                    // Yaw restarts from the body's current heading, so rotations applied elsewhere
                    // are kept.
                    _targetYaw = transform.rotation.eulerAngles.y;
                    _targetYaw += input.lookAxis.x * lookSpeed;
                }
            }
            else
            {
                Quaternion lookRotation = Quaternion.LookRotation(input.lookDirection != Vector3.zero ? input.lookDirection : transform.forward);
                _targetPitch = lookRotation.eulerAngles.x;
                _targetYaw = lookRotation.eulerAngles.y;
            }
            // Pitch stays on the camera target and yaw on the body, so wall rays and movement
            // intent stay horizontal.
            Quaternion pitchRotation = Quaternion.AngleAxis(_targetPitch, Vector3.right);
            Quaternion yawRotation = Quaternion.AngleAxis(_targetYaw, Vector3.up);
            cameraTarget.localRotation = pitchRotation;
            transform.rotation = yawRotation;
        }
        void CameraPosition()
        {
            // Eye height is reapplied every frame from config.
            cameraTarget.localPosition = Vector3.up * (config.eyeLevel);
        }

        /// <summary>
        /// Angles past ±360 are brought back one turn before clamping, e.g. 370 becomes 10.
        /// </summary>
        static float ClampAngle(float lfAngle, float lfMin, float lfMax)
        {
            if (lfAngle < -360f) lfAngle += 360f;
            if (lfAngle > 360f) lfAngle -= 360f;
            return Mathf.Clamp(lfAngle, lfMin, lfMax);
        }

        /// <summary>
        /// The snapshot holds position, rotation and velocity.
        /// </summary>
        public RecordingSnapshot Capture()
        {
            return new RecordingSnapshot(this, transform.position, transform.rotation, velocity);
        }

        /// <summary>
        /// Sets position and rotation from the snapshot.
        /// </summary>
        public void Restore(RecordingSnapshot snapshot)
        {
            transform.position = snapshot.position;
            transform.rotation = snapshot.rotation;
        }
    }
}
