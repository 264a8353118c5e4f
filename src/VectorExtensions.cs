/*
 * Extension and static helpers for Unity vectors: random sampling and deviation, Perlin-driven
 * wobble, circle layouts, axis swizzles and rounding. Several Vector2 helpers widen to Vector3 to
 * reuse its Slerp, RotateTowards or scaling, then convert back implicitly, which drops z.
 * Randomness comes from UnityEngine.Random, and most noise helpers read Time.time, so results
 * change from call to call and frame to frame.
 */
using UnityEngine;

public static class VectorExtensions {
    #region Bounds
    public static Vector3 GetRandomPoint(this Bounds bounds) {
        // Each axis is drawn independently between min and max, giving a uniform point inside the
        // box; a zero-size axis always returns that coordinate.
        return new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), Random.Range(bounds.min.z, bounds.max.z));
    }
    #endregion
    #region Deviation
    public static Vector2 DeviateAngle(this Vector2 value, float deviation) {
        // Picks a random direction with the same length and Slerps toward it, so deviation 0
        // returns value and 1 the random vector; unlike the Vector3 overload, deviation here is a
        // blend fraction, not degrees.
        return Slerp(value, Random.insideUnitCircle.normalized * value.magnitude, deviation);
    }
    public static Vector2 DeviateMagnitude(this Vector2 value, float deviation) {
        // Widening to Vector3 reuses the shared scaling; z stays 0 and is dropped on return.
        return DeviateMagnitude((Vector3)value, deviation);
    }
    public static Vector2 DeviatePosition(this Vector2 value, float deviation) {
        // Adds an offset of length at most deviation in a random direction.
        return value + Random.insideUnitCircle * deviation;
    }
    #endregion
    #region Slerp
    public static Vector2 Slerp(this Vector2 from, Vector2 to, float t) {
        // Vector3.Slerp interpolates direction by angle and length linearly.
        return Vector3.Slerp(from, to, t);
    }
    #endregion
    #region Deviation
    /// <summary>
    /// Rotates a vector towards a random direction by up to the given angle in degrees.
    /// </summary>
    public static Vector3 DeviateAngle(this Vector3 value, float deviation) {
        // The zero magnitude delta keeps the length; if the random direction lies within deviation
        // degrees, the result lands exactly on it.
        return Vector3.RotateTowards(value, Random.onUnitSphere, Mathf.Deg2Rad * deviation, 0);
    }
    /// <summary>
    /// Randomizes the magnitude of a vector by a normalized deviation.
    /// </summary>
    public static Vector3 DeviateMagnitude(this Vector3 value, float deviation) {
        // Example: deviation 0.2 scales by a factor between 0.8 and 1.2; a deviation above 1
        // allows a negative factor that flips the vector.
        return value * Random.Range(1 - deviation, 1 + deviation);
    }
    /// <summary>
    /// Deviates a Vector3 so that each axis has a normalized chance of randoimzing its magnitude.
    /// </summary>
    public static Vector3 Deviate(this Vector3 value, Vector3 deviation) {
        return new Vector3(value.x.Deviate(deviation.x), value.y.Deviate(deviation.y), value.z.Deviate(deviation.z));
    }
    #endregion
    #region Torque
    public static Vector3 GetLookTorque(Vector3 from, Vector3 to, float force) {
        // Vector3.Angle is in degrees from 0 to 180, so the torque grows with how far off the
        // heading is.
        float angle = Vector3.Angle(from, to);
        // The cross product points along the axis that turns from toward to; parallel or opposite
        // vectors give zero torque.
        return Vector3.Cross(from, to) * angle * force;
    }
    #endregion
    #region Functional
    /// <summary>
    /// Produces a new Vector3 whose components represent the absolute values of each component of the vector. 
    /// </summary>
    public static Vector3 Abs(this Vector3 v) {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }
    /// <summary>
    /// Transforms an euler angle into a normal vector.
    /// </summary>
    public static Vector3 EulerToNormal(this Vector3 euler) {
        // Rotates the forward axis, so zero angles give (0, 0, 1).
        return Quaternion.Euler(euler) * Vector3.forward;
    }
    /// <summary>
    /// Gets the normal vector from a particle's rotation euler angles.
    /// </summary>
    public static Vector3 Normal(this ParticleSystem.Particle p) {
        // rotation3D holds the particle's per-axis rotation in degrees.
        return p.rotation3D.EulerToNormal();
    }
    #endregion
    #region Perlin
    public static Vector2 Seed() {
        // A random offset up to 1000 units puts separate callers in different regions of the
        // noise.
        return Random.insideUnitCircle * 1000;
    }
    public static Vector2 Perlin(this Vector2 seed, float frequency) {
        // Each axis reads its own fixed noise row (256, 576) and scrolls along it with time; the
        // 0..1 noise is remapped by *2-1 to about -1..1.
        return new Vector2(Mathf.PerlinNoise(seed.x, 256 + Time.time * frequency) * 2 - 1, Mathf.PerlinNoise(seed.y, 576 + Time.time * frequency) * 2 - 1);
    }
    public static Vector3 Perlin(this Vector3 seed, float frequency) {
        // A third row at 1024 feeds z.
        return new Vector3(Mathf.PerlinNoise(seed.x, 256 + Time.time * frequency) * 2 - 1, Mathf.PerlinNoise(seed.y, 576 + Time.time * frequency) * 2 - 1, Mathf.PerlinNoise(seed.z, 1024 + Time.time * frequency) * 2 - 1);
    }
    public static Vector3 Perlin(this Vector3 seed, float time, float frequency) {
        // Time is passed in instead of read from Time.time, so any moment can be sampled.
        return new Vector3(Mathf.PerlinNoise(seed.x, 256 + time * frequency) * 2 - 1, Mathf.PerlinNoise(seed.y, 576 + time * frequency) * 2 - 1, Mathf.PerlinNoise(seed.z, 1024 + time * frequency) * 2 - 1);
    }
    public static Vector2 Perlin(this Vector2 seed, Vector2 offset) {
        // Each axis scrolls at its own rate from offset rather than one shared frequency.
        return new Vector2(Mathf.PerlinNoise(seed.x, 256 + Time.time * offset.x) * 2 - 1, Mathf.PerlinNoise(seed.y, 576 + Time.time * offset.y) * 2 - 1);
    }
    public static Vector3 Perlin(this Vector3 seed, Vector3 offset) {
        return new Vector3(Mathf.PerlinNoise(seed.x, 256 + Time.time * offset.x) * 2 - 1, Mathf.PerlinNoise(seed.y, 576 + Time.time * offset.y) * 2 - 1, Mathf.PerlinNoise(seed.z, 1024 + Time.time * offset.z) * 2 - 1);
    }
    #endregion
    #region Conversions
    public static Vector2 RotateTowards(Vector2 from, Vector2 to, float maxDegreesDelta) {
        // Degrees are converted to radians; the length is unchanged.
        return Vector3.RotateTowards(from, to, maxDegreesDelta * Mathf.Deg2Rad, 0);
    }
    #endregion
    #region Shapes
    public static Vector2 CircleDirection(int index, int max, float angleExtent = 360, float angleOffset = 0) {
        // Points are spread evenly over angleExtent; with 360 the last stops one step short of the
        // first, e.g. max 4 gives 0, 90, 180, 270. A max of 0 makes the step infinite.
        float deltaAngle = angleExtent/max;
        float angle = angleOffset + index*deltaAngle;
        float rad = Mathf.Deg2Rad*angle;

        // Sin for x and Cos for y puts angle 0 at (0, 1) and turns clockwise as the angle grows,
        // so 90 gives (1, 0).
        return new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));
    }
    public static Vector2 CircleOffset(int index, int max, float radius, float angleExtent = 360, float angleOffset = 0) {
        return CircleDirection(index, max, angleExtent, angleOffset) * radius;
    }
    public static Vector2 CirclePosition(int index, int max, Vector2 center, float radius, float angleExtent = 360, float angleOffset = 0) {
        return center + CircleOffset(index, max, radius, angleExtent, angleOffset);
    }
    #endregion
    #region Swizzling
    public static Vector3 XZ(this Vector2 vector) {
        // Maps a 2D vector onto the ground plane: its y becomes z and height is 0.
        return new Vector3(vector.x, 0, vector.y);
    }
    public static Vector3 XZ(this Vector3 vector) {
        // Flattens onto the XZ plane by zeroing y.
        return new Vector3(vector.x, 0, vector.z);
    }

    public static Vector3Int XZ(this Vector2Int vector) {
        return new Vector3Int(vector.x, 0, vector.y);
    }
    public static Vector3Int XZ(this Vector3Int vector) {
        return new Vector3Int(vector.x, 0, vector.z);
    }

    public static Vector3 XY(this Vector2 vector) {
        return new Vector3(vector.x, vector.y, 0);
    }
    public static Vector3 XY(this Vector3 vector) {
        // Drops z and keeps x and y.
        return new Vector3(vector.x, vector.y, 0);
    }

    public static Vector3Int XY(this Vector2Int vector) {
        return new Vector3Int(vector.x, vector.y, 0);
    }
    public static Vector3Int XY(this Vector3Int vector) {
        return new Vector3Int(vector.x, vector.y, 0);
    }
    #endregion
    #region Rounding
    public static Vector2 Snap(this Vector2 vector, float step) {
        // Each axis is snapped separately with the same step.
        return new Vector2(vector.x.Snap(step), vector.y.Snap(step));
    }
    public static Vector3 Snap(this Vector3 vector, float step) {
        return new Vector3(vector.x.Snap(step), vector.y.Snap(step), vector.z.Snap(step));
    }

    public static Vector3Int RoundToInt(this Vector3 vector) {
        return new Vector3Int(vector.x.RoundToInt(), vector.y.RoundToInt(), vector.z.RoundToInt());
    }
    #endregion
    #region Direction
    public static Vector2 SnapDirection(this Vector2 direction) {
        // For unit-length input this yields one of eight directions: (0.9, 0.3) rounds to (1, 0),
        // (0.7, 0.7) to (1, 1); the result is normalized and rescaled to the original magnitude.
        return new Vector2(Mathf.Round(direction.x), Mathf.Round(direction.y)).normalized * direction.magnitude;
    }
    #endregion
}
