/*
 * Adjusts Unity Color values, either in HSV space through Unity's RGB/HSV conversions or directly
 * on the RGB and alpha components, returning the changed color as a new value.
 */
using UnityEngine;

#region Color Extensions

public static class ColorExtensions
{
    public static Color Deviate(this Color color, float hue, float sat, float val)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        // Each weight lerps its channel toward a fresh random value: 0 keeps it, 1 replaces it,
        // 0.5 lands halfway.
        h = Mathf.Lerp(h, Random.value, hue);
        s = Mathf.Lerp(s, Random.value, sat);
        v = Mathf.Lerp(v, Random.value, val);
        return Color.HSVToRGB(h, s, v);
    }

    public static Color Shift(this Color color, float hue, float sat, float val)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        h += hue;
        s += sat;
        v += val;
        return Color.HSVToRGB(h, s, v);
    }

    public static Color Fade(this Color color, float alpha)
    {
        // Color is a struct, so the caller's color is untouched; Alpha below gives the same
        // result.
        Color c = color;
        c.a = alpha;
        return c;
    }

    public static Color HexToColor(string hex)
    {
        ColorUtility.TryParseHtmlString(hex, out Color color);
        return color;
    }

    public static Color Alpha(this Color color, float value)
    {
        return new Color(color.r, color.g, color.b, value);
    }

    /// <summary>
    /// Only RGB is scaled and alpha is kept; nothing clamps the result to 0..1.
    /// </summary>
    public static Color Multiply(this Color color, float value)
    {
        return new Color(color.r * value, color.g * value, color.b * value, color.a);
    }

    public static Color Add(this Color color, float value)
    {
        return new Color(color.r + value, color.g + value, color.b + value, color.a);
    }

    public static Color Subtract(this Color color, float value)
    {
        return new Color(color.r - value, color.g - value, color.b - value, color.a);
    }

    public static Color Hue(this Color color, float value)
    {
        return color.Shift(value, 0, 0);
    }
}

#endregion
