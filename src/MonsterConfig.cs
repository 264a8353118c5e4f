/*
 * Tuning asset for monster AI, read through MonsterInputProvider.config; distances are world units
 * and retain values are seconds.
 */
using UnityEngine;
namespace quicken
{
    [CreateAssetMenu]
    public class MonsterConfig : ScriptableObject
    {
        [Header("CHASE")]
        public float turnRate = 15;
        public float preferredDistance = 3;
        [Header("HOVER")]
        public float preferredAltitudeIdle = 2;
        public float preferredAltitudeFar = 3;
        public float preferredAltitudeNear = 1;
        public float descentDistance = 5;
        [Header("VISION")]
        public int hyperVisionRange = 3;
        public int coneOfVisionRange = 20;
        /// <summary>
        /// Full cone angle; Sight compares against half of it with integer division, so 60 gives 30
        /// degrees and 45 gives 22.
        /// </summary>
        public int coneOfVisionAngle = 60;
        public bool requireLOS = true;
        public float retainVisualMemoryFor = 3;
        [Header("HEARING")]
        public int auditoryRange = 30;
        public float retainAuditoryMemoryFor = 6;
        [Header("HIT")]
        public float retainHitMemoryFor = 20;
        [Header("THREAT")]
        public float hitscanAvoidRadius = 3;
        [Header("ATTACK")]
        public int attackRange = 5;
        public float attackTravelSpeed = .5f;
    }
}
