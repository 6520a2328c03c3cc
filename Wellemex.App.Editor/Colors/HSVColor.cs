/*
 * Holds a colour as hue in degrees with saturation and value as fractions, and turns it into an
 * opaque WPF Color by the six-sector HSV formula.
 */
using System;
using System.Windows.Media;

namespace Wellemex.App.Editor.Colors
{
    public class HSVColor
    {
        public double H { get; set; }
        public double S { get; set; }
        public double V { get; set; }

        public HSVColor Clone()
        {
            return new HSVColor { H = H, S = S, V = V };
        }

        public HSVColor Invert()
        {
            var clone = Clone();
            // Hue turns half a circle and value flips about 1, so H=90, V=0.8 becomes H=270,
            // V=0.2; saturation is kept and the original is untouched.
            clone.H = (clone.H + 180) % 360;
            clone.V = 1.0 - clone.V;
            return clone;
        }

        public Color ToRGB()
        {
            // hi picks one of six 60-degree sectors and f is the position inside it; H=90 gives
            // hi=1, f=0.5, and with S=V=1 the result is (128, 255, 0).
            var hi = Convert.ToInt32(Math.Floor(H / 60)) % 6;
            var f = H / 60 - Math.Floor(H / 60);

            var v = V * 255;
            // Convert.ToByte rounds to nearest, halves to even, and throws OverflowException
            // outside 0..255, so S and V must stay within 0..1.
            var vByte = Convert.ToByte(v);
            var pByte = Convert.ToByte(v * (1 - S));
            var qByte = Convert.ToByte(v * (1 - f * S));
            var tByte = Convert.ToByte(v * (1 - (1 - f) * S));

            if (hi == 0)
                return Color.FromArgb(255, vByte, tByte, pByte);
            else if (hi == 1)
                return Color.FromArgb(255, qByte, vByte, pByte);
            else if (hi == 2)
                return Color.FromArgb(255, pByte, vByte, tByte);
            else if (hi == 3)
                return Color.FromArgb(255, pByte, qByte, vByte);
            else if (hi == 4)
                return Color.FromArgb(255, tByte, pByte, vByte);
            else
                return Color.FromArgb(255, vByte, pByte, qByte);
        }
    }
}
