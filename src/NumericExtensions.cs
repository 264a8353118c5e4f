using UnityEngine;

public static class NumericExtensions {
    #region Float
    public static float Clamp01(this float value) {
        return Mathf.Clamp01(value);
    }
    #endregion
    #region Rounding
    public static int CeilToInt(this float value) {
        return Mathf.CeilToInt(value);
    }
    public static int FloorToInt(this float value) {
        return Mathf.FloorToInt(value);
    }
    public static int RoundToInt(this float value) {
        return Mathf.RoundToInt(value);
    }
    /// <summary>
    /// Rounds to the nearest multiple of step; for example 0.7 with a step of 0.25 gives 0.75.
    /// </summary>
    public static float Snap(this float value, float step) {
        // A step of 0 would divide by zero, so the value is returned unchanged.
        if (step == 0) {
            return value;
        }
        return Mathf.Round(value / step) * step;
    }
    #endregion
    #region Deviation
    /// <summary>
    /// Randomizes a value by a normalized deviation.
    /// </summary>
    public static float Deviate(this float value, float deviation) {
        // A deviation of 0.2 scales by a factor between 0.8 and 1.2.
        return value * Random.Range(1 - deviation, 1 + deviation);
    }
    #endregion
    #region Int
    public static int Clamp(this int value, int min, int max) {
        return Mathf.Clamp(value, min, max);
    }
    public static int Min(this int value, int other) {
        return Mathf.Min(value, other);
    }
    public static int Max(this int value, int other) {
        return Mathf.Max(value, other);
    }
    public static int Abs(this int value) {
        return Mathf.Abs(value);
    }
    /// <summary>
    /// Modulo that never returns a negative number: Mod(-1, 4) gives 3, where -1 % 4 gives -1.
    /// </summary>
    public static int Mod(int a, int n) {
        return ((a % n) + n) % n;
    }
    #endregion
}
