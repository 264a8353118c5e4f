/*
 * Holds the tunable numbers for a first-person character controller in a ScriptableObject asset,
 * which CreateAssetMenu lets the editor create from its Create menu. The asset covers movement,
 * sprint fuel, jumps, wall moves, hover, camera pitch and low-health modifiers. Every member is a
 * plain value or physics material with no logic of its own. The defaults here seed only new
 * assets, since Unity keeps the values already serialized in existing ones.
 */
using UnityEngine;

namespace quicken
{
    [CreateAssetMenu]
    public class FPSControllerConfig : ScriptableObject
    {
        /// <summary>
        /// Range limits the inspector slider to 0 to 1; it does not clamp values assigned from
        /// code.
        /// </summary>
        [Range(0, 1)]
        public float projectVelocityOnIntent;

        public PhysicMaterial walkPhysics;
        public PhysicMaterial sprintPhysics;
        public PhysicMaterial stopPhysics;

        public float momentumDegradation = 1;
        public float momentumClearTolerance = 1;

        [Tooltip("Move speed of the character in m/s")]
        public float walkSpeed = 8;
        [Tooltip("Time it takes to accelarate from zero to top walk speed.")]
        public float timeToTopWalkSpeed = 0.05f;

        [Tooltip("Sprint speed of the character in m/s")]
        public float sprintSpeed = 15;
        [Tooltip("Time it takes to accelarate from zero to top sprint speed.")]
        public float timeToTopSprintSpeed = 0.5f;

        [Tooltip("Time before a new sprint can be initiated.")]
        public float sprintCooldown = 0.2f;
        [Tooltip("How many seconds the character can stay in sprint mode.")]
        public float fuelTotal = 3;
        [Tooltip("How many stanima regenrates per second while not sprinting on ground.")]
        public float fuelTimeToRegenGrounded = 6;
        [Tooltip("How many stanima regenrates per second while not sprinting in air.")]
        public float fuelTimeToRegenAerial = 9;

        public float airDrag = 1;

        [Tooltip("Max angle of slope character can stand on without sliding down.")]
        public float slopeLimit = 60;
        [Tooltip("Max distance of slope surface on y axis for it to be considered a slide.")]
        public float slideCheckDistance = .6f;
        /// <summary>
        /// The default of -15 is negative, so gravity is a downward acceleration along y, with the
        /// same sign as the engine value quoted in the tooltip.
        /// </summary>
        [Tooltip("The character uses its own gravity value. The engine default is -9.81f")]
        public float gravity = -15;
        [Tooltip("The height of a jump while walking")]
        public float jumpHeight = 1.2f;
        [Tooltip("The height of a jump while sprinting")]
        public float leapHeight = 0.6f;

        /// <summary>
        /// These are expression-bodied properties, not fields, so Unity does not serialize them or
        /// show them in the inspector, and every asset returns 0.1 and 0.3.
        /// </summary>
        public float jumpCooldown => 0.1f;
        public float groundCheckRadius => 0.3f;

        public float bunnyhopInputWindow = 0.1f;
        public float bunnyBoostInputDirection = 5;
        public float bunnyBoostVelocityDirection = 5;

        [Space]
        public float upwardTrimp = 1;
        public float downwardTrimp = 1;

        [Tooltip("Time until gravity is applied while the jump button is being held.")]
        public float jumpExtension = 0.15f;

        [Tooltip("How many times the character can jump in the air.")]
        public int airJumps = 1;

        [Tooltip("How many times the character can waljump after leaving the ground.")]
        public int wallJumps = 1;
        [Tooltip("Force that pushes character away from wall when walljumping")]
        public float wallJumpImpulse = 10;
        [Tooltip("The height of a jump while walljumping")]
        public float wallJumpHeight = .3f;
        public float wallCheckDistance = 1.5f;
        public float wallrunDuration = 1;
        public float wallrunCooldown = 0.5f;
        public float wallrunForwardAcceleration = 1;
        public float wallrunUpwardAcceleration = 30;
        public float wallrunWallwardAcceleration = 10;

        [Space]
        public bool allowBunnyhopWhileSprinting = false;

        /// <summary>
        /// With no initializer, this starts at 0 in new assets, unlike most neighbouring fields.
        /// </summary>
        [Range(0, 1)]
        public float climbGravityMultiplier;
        public float climbBoost = 15;
        public float climbDuration = .1f;

        /// <summary>
        /// With no initializer, new assets start with a hover speed of 0.
        /// </summary>
        [Tooltip("Hover speed of the character in m/s")]
        public float hoverSpeed;
        [Tooltip("Time it takes to accelarate from zero to top hover speed.")]
        public float timeToTopHoverSpeed = 0.1f;

        [Tooltip("Altitude of camera")]
        public float eyeLevel = 1.375f;
        [Tooltip("How far in degrees can you move the camera up")]
        public float lookPitchTop = 88;
        [Tooltip("How far in degrees can you move the camera down")]
        public float lookPitchBottom = -88;

        /// <summary>
        /// Range keeps the threshold as a fraction of health, so 0.3 means below 30 percent.
        /// </summary>
        [Tooltip("If the health is lover than this percent")]
        [Range(0f, 1f)]
        public float criticalDamageMovementPercentThreshold = 0.3f;
        /// <summary>
        /// This 1.5 default is paired with the enabled flag below, which starts false as an
        /// uninitialized bool.
        /// </summary>
        [Tooltip("Movement Speed Multiplier when unit health is lower than critical damage percent threshold")] 
        public float criticalDamageSpeedModificationPercent = 1.5f;
        public bool criticalDamageMovementSpeedModifierEnabled;

        /// <summary>
        /// This is the hover counterpart of the movement threshold, with its own range, multiplier
        /// and flag.
        /// </summary>
        [Tooltip("If the health is lover than this percent")]
        [Range(0f, 1f)]
        public float criticalDamageHoverPercentThreshold = 0.3f;
        [Tooltip("Hover Speed Multiplier when unit health is lower than critical damage percent threshold")] 
        public float criticalDamageHoverSpeedModificationPercent = 1.5f;
        public bool criticalDamageHoverSpeedModifierEnabled;
    }
}
