// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>An RGBA colour with channels in 0..1.</summary>
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Opaque colour (alpha 1).</summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>Channel-wise interpolation with t clamped to 0..1.</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Every channel, alpha too, scaled (e.g. emission intensity).</summary>
        public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);

        /// <summary>Equal when the four channels, taken as a vector, are less than 1e-5 apart.</summary>
        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    /// <summary>Colour conversions.</summary>
    public static class ColorUtility
    {
        /// <summary>
        /// This table holds fewer names than Unity accepts. Unity also reads names such as silver,
        /// brown, maroon, olive, navy and teal, which return false here.
        /// </summary>
        private static readonly Dictionary<string, Color> Names = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", new Color(1f, 0f, 0f) },
            { "green", new Color(0f, 128f / 255f, 0f) },
            { "lime", new Color(0f, 1f, 0f) },
            { "blue", new Color(0f, 0f, 1f) },
            { "yellow", new Color(1f, 1f, 0f) },
            { "cyan", new Color(0f, 1f, 1f) },
            { "aqua", new Color(0f, 1f, 1f) },
            { "magenta", new Color(1f, 0f, 1f) },
            { "fuchsia", new Color(1f, 0f, 1f) },
            { "orange", new Color(1f, 165f / 255f, 0f) },
            { "purple", new Color(128f / 255f, 0f, 128f / 255f) },
            { "white", new Color(1f, 1f, 1f) },
            { "black", new Color(0f, 0f, 0f) },
            { "grey", new Color(128f / 255f, 128f / 255f, 128f / 255f) },
            { "gray", new Color(128f / 255f, 128f / 255f, 128f / 255f) },
        };

        /// <summary>
        /// Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (hex digits, alpha 1 when absent) or a
        /// colour name such as "red". On failure returns false and leaves color as all zeros.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            if (htmlString[0] != '#')
            {
                return Names.TryGetValue(htmlString, out color);
            }

            string hex = htmlString.Substring(1);
            if (hex.Length != 3 && hex.Length != 4 && hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }
            int digitsPerChannel = hex.Length <= 4 ? 1 : 2;
            int channels = hex.Length / digitsPerChannel;
            var values = new float[] { 1f, 1f, 1f, 1f };
            for (int i = 0; i < channels; i++)
            {
                string part = hex.Substring(i * digitsPerChannel, digitsPerChannel);
                if (!int.TryParse(part, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int v))
                {
                    return false;
                }
                // A single digit d stands for dd, i.e. d * 17.
                values[i] = (digitsPerChannel == 1 ? v * 17 : v) / 255f;
            }
            color = new Color(values[0], values[1], values[2], values[3]);
            return true;
        }
    }
}
