// Stand-in for Unity's UnityEngine.Color and Color32: RGBA colours, Lerp and HSV conversion.
using System;
using System.Globalization;

namespace UnityEngine
{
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

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        /// <summary>
        /// Only these named colours exist here; Unity's Color also has blue, cyan, yellow, grey and
        /// more.
        /// </summary>
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
        {
            if (rgb.b > rgb.g && rgb.b > rgb.r)
            {
                ToHsv(4f, rgb.b, rgb.r, rgb.g, out H, out S, out V);
            }
            else if (rgb.g > rgb.r)
            {
                ToHsv(2f, rgb.g, rgb.b, rgb.r, out H, out S, out V);
            }
            else
            {
                ToHsv(0f, rgb.r, rgb.g, rgb.b, out H, out S, out V);
            }
        }

        // offset picks the sector of the largest channel; c1 and c2 are the next channels in order.
        private static void ToHsv(float offset, float max, float c1, float c2, out float H, out float S, out float V)
        {
            V = max;
            if (V == 0f)
            {
                S = 0f;
                H = 0f;
                return;
            }
            float min = c1 > c2 ? c2 : c1;
            float diff = V - min;
            if (diff != 0f)
            {
                S = diff / V;
                H = offset + (c1 - c2) / diff;
            }
            else
            {
                S = 0f;
                H = offset + (c1 - c2);
            }
            H /= 6f;
            if (H < 0f)
            {
                H += 1f;
            }
        }

        // Unity's default (hdr) form: values are not clamped.
        public static Color HSVToRGB(float H, float S, float V)
        {
            // Unity also has HSVToRGB(H, S, V, hdr), which clamps each channel to 0..1 when hdr is
            // false; only the unclamped form is declared here.
            Color c = white;
            if (S == 0f)
            {
                c.r = c.g = c.b = V;
                return c;
            }
            if (V == 0f)
            {
                c.r = c.g = c.b = 0f;
                return c;
            }
            float h6 = H * 6f;
            int sector = (int)Math.Floor(h6);
            float t = h6 - sector;
            float p = V * (1f - S);
            float q = V * (1f - S * t);
            float u = V * (1f - S * (1f - t));
            switch (sector)
            {
                case 0: c.r = V; c.g = u; c.b = p; break;
                case 1: c.r = q; c.g = V; c.b = p; break;
                case 2: c.r = p; c.g = V; c.b = u; break;
                case 3: c.r = p; c.g = q; c.b = V; break;
                case 4: c.r = u; c.g = p; c.b = V; break;
                case 5: c.r = V; c.g = p; c.b = q; break;
                case 6: c.r = V; c.g = u; c.b = p; break;
                case -1: c.r = V; c.g = p; c.b = q; break;
            }
            return c;
        }
        /// <summary>
        /// Unity's Color also declares the +, -, * and / operators and a conversion from Vector4;
        /// none of them is declared in this struct.
        /// </summary>
        public static bool operator ==(Color a, Color b) => (Vector4)a == (Vector4)b;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32 : IEquatable<Color32>
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        private static byte ToByte(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);

        public bool Equals(Color32 other) => r == other.r && g == other.g && b == other.b && a == other.a;
        public override bool Equals(object other) => other is Color32 c && Equals(c);
        public override int GetHashCode() => r | (g << 8) | (b << 16) | (a << 24);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }
}
