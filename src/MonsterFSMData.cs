/*
 * Blackboard written by MonsterInputProvider's perception and read by the states and transitions;
 * the time fields hold Time.time values.
 */
using UnityEngine;
namespace quicken
{
    [System.Serializable]
    public class MonsterFSMData
    {
        public bool isMain;
        public bool heroInSight;
        public Vector3 lastSightedPosition;
        public float lastSightedTime;
        public Vector3 lastNoisePosition;
        public float lastNoiseTime;
        public Vector3 lastHitPosition;
        public float lastHitTime;
        public bool alerted;
        public Vector3 alertPosition;
        public bool threatened;
        public Vector3 threatPosition;
        public Vector3 threatAvoidancePosition;
        /// <summary>
        /// 0 at hitscanAvoidRadius or beyond, rising to 1 at the threat point.
        /// </summary>
        public float threatProximity;
        public Vector3 destination;
        public bool canAttack;
        public bool isStunned;
        public bool lowHealth;
    }
}
