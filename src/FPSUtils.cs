/*
 * Casts straight down up to 100 units against the Ground mask, ignoring triggers. MeasureAltitude
 * returns the hit distance, or 100 on a miss; ProjectToGround returns the hit point, or the point
 * 100 units below.
 */
using UnityEngine;

namespace quicken
{
    public static class FPSUtils
    {
        public static float MeasureAltitude(Vector3 position)
        {
            RaycastHit hit = new();
            if (Physics.Raycast(position, Vector3.down, out hit, 100f, CollisionMask.Ground, QueryTriggerInteraction.Ignore))
            {
                return hit.distance;
            }
            return 100f;
        }

        public static Vector3 ProjectToGround(Vector3 position)
        {
            RaycastHit hit = new();
            if (Physics.Raycast(position, Vector3.down, out hit, 100f, CollisionMask.Ground, QueryTriggerInteraction.Ignore))
            {
                return hit.point;
            }
            return position + Vector3.down * 100f;
        }
    }
}
