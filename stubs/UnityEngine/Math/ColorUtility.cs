// Stand-in for UnityEngine.ColorUtility (Unity engine math type), written for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "FF0000FF" }, { "cyan", "00FFFFFF" }, { "blue", "0000FFFF" }, { "darkblue", "0000A0FF" },
            { "lightblue", "ADD8E6FF" }, { "purple", "800080FF" }, { "yellow", "FFFF00FF" }, { "lime", "00FF00FF" },
            { "fuchsia", "FF00FFFF" }, { "white", "FFFFFFFF" }, { "silver", "C0C0C0FF" }, { "grey", "808080FF" },
            { "gray", "808080FF" }, { "black", "000000FF" }, { "orange", "FFA500FF" }, { "brown", "A52A2AFF" },
            { "maroon", "800000FF" }, { "green", "008000FF" }, { "olive", "808000FF" }, { "navy", "000080FF" },
            { "teal", "008080FF" }, { "aqua", "00FFFFFF" }, { "magenta", "FF00FFFF" },
        };

        // Accepts #RGB, #RGBA, #RRGGBB, #RRGGBBAA and common colour names. On failure color is all zeros.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            string hex;
            if (s[0] == '#')
            {
                hex = s.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    char[] e = new char[hex.Length * 2];
                    for (int i = 0; i < hex.Length; i++) { e[2 * i] = hex[i]; e[2 * i + 1] = hex[i]; }
                    hex = new string(e);
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8) return false;
            }
            else if (!names.TryGetValue(s, out hex)) return false;

            uint v;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
            Color32 c = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            color = c;
            return true;
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }
    }
}
