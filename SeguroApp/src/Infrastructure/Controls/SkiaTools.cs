/*
 * Converts Xamarin.Forms colours, whose channels run from 0 to 1, into SkiaSharp byte colours,
 * either directly or as a weighted mix of two colours.
 */
using SkiaSharp;
using System;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Controls
{
    public static class SkiaTools
    {
        public static SKColor CalculateWeightedColor(Xamarin.Forms.Color from, Xamarin.Forms.Color to, double weightA, double weightB)
        {
            // The weights are not normalised, so weights summing to more than 1 can saturate
            // channels. For example, 0.8·1.0 + 0.5·1.0 = 1.3.
            var red = from.R * weightA + to.R * weightB;
            var green = from.G * weightA + to.G * weightB;
            var blue = from.B * weightA + to.B * weightB;
            var alpha = from.A * weightA + to.A * weightB;

            // Scaling by 256 and then clamping keeps bytes in range. 1.0 → 256 → 255, 0.5 → 128,
            // and a negative value becomes 0.
            var r = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(red * 256)));
            var g = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(green * 256)));
            var b = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(blue * 256)));
            var a = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(alpha * 256)));

            return new SKColor(r, g, b, a);
        }

        public static SKColor ToSkColor(this Xamarin.Forms.Color xcolor)
        {
            var r = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(xcolor.R * 256)));
            var g = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(xcolor.G * 256)));
            var b = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(xcolor.B * 256)));
            var a = (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(xcolor.A * 256)));

            return new SKColor(r, g, b, a);
        }
    }
}
