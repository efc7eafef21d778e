/*
 * Converts colors between RGB and an HSV form packed into a Color: hue scaled to 0..1 in r,
 * saturation in g, value in b, and alpha carried through. RGB2HSV produces this packing, which
 * HSV2RGB, the hue comparisons, IsVisibleColor and InterpolateHSVThroughWhite all read.
 */
using UnityEngine;

namespace Penguin
{
    public static class HSV
    {
        public static Color RGB2HSV(this Color color)
        {
            Color hsv;
            hsv = new Color();
            float minValue = Mathf.Min(color.r, color.g, color.b);  //Min. value of RGB
            float maxValue = Mathf.Max(color.r, color.g, color.b);  //Max. value of RGB
            float deltaMax = maxValue - minValue;					//Delta RGB value
            
            if (minValue == maxValue)
            {
                hsv.r = 0;                                                //This is a gray, no chroma...
            }
            else				
            {
                // The smallest channel picks the sector; for example, (1, 0.5, 0) has min b, so
                // hue = 60*(0.5-1)/1 + 60 = 30 degrees, stored as 30/360 ≈ 0.083.
                if (minValue == color.b)
                    hsv.r = (60 * (color.g - color.r) / deltaMax) + 60;
                else if (minValue == color.r)
                    hsv.r = (60 * (color.b - color.g) / deltaMax) + 180;
                else if (minValue == color.g)
                    hsv.r = (60 * (color.r - color.b) / deltaMax) + 300;
            }

            hsv.r /= 360;
            hsv.b = maxValue;
            hsv.g = (maxValue > 0) ? ((maxValue - minValue) / maxValue) : 0; //Saturation
            hsv.a = color.a;
            return hsv;
        }

        /// <summary>
        /// Each channel is a triangle wave of hue offset by thirds, lerped toward 1 by (1 -
        /// saturation) and scaled by value; for hue 0 at full saturation, r becomes Clamp01(3 - 1)
        /// = 1 while g and b land near 0.
        /// </summary>
        public static Color HSV2RGB(Color color)
        {
            //for each r, b, g
            float r = Mathf.Abs(Frac(color.r + 1.0f) * 6.0f - 3.0f);
            float g = Mathf.Abs(Frac(color.r + 0.6666f) * 6.0f - 3.0f);
            float b = Mathf.Abs(Frac(color.r + 0.3333f) * 6.0f - 3.0f);

            r = color.b * Mathf.Lerp(1.0f, Mathf.Clamp01(r - 1.0f), color.g);
            b = color.b * Mathf.Lerp(1.0f, Mathf.Clamp01(b - 1.0f), color.g);
            g = color.b * Mathf.Lerp(1.0f, Mathf.Clamp01(g - 1.0f), color.g);

            return new Color(r, g, b, color.a);
        }

        /// <summary>
        /// Whole integers above 0 map to 1 rather than 0, which the triangle wave in HSV2RGB treats
        /// the same, since |1*6-3| = |0*6-3|.
        /// </summary>
        public static float Frac(float f)
        {
            float r = f;
            while (r > 1.0f) --r;
            while (r < 0.0f) ++r;
            return r;
        }

        public static bool CompareHueOfHSVColor(this Color a, Color b)
        {
            // Hues compare as angles so the wrap counts: 0.998 and 0.002 differ by 1.44 degrees
            // and match, and the limit is 3.6 degrees. A gray input converts to hue 0, so it
            // matches reds.
            return Mathf.Abs(Mathf.DeltaAngle(a.r * 360f, b.r * 360f)) / 360f < 0.01f;
        }

        public static bool CompareHueOfRGBColor(Color a, Color b)
        {
            Color hsvA = RGB2HSV(a); // to HSV
            Color hsvB = RGB2HSV(b);
            return CompareHueOfHSVColor(hsvA, hsvB); // compare
        }

        public static bool IsVisibleColor(this Color hsvColor)
        {
            return (hsvColor.b > 0.01f) && (hsvColor.a > 0.05f);
        }

        /// <summary>
        /// Hue is never blended: begin supplies it before t = 0.5 and end after, while saturation
        /// drops and brightness moves toward whiteBrightness, so the switch passes through white.
        /// The factor is a squared triangle, so t = 0.25 gives 0.25 and t = 0.5 gives 1, meaning
        /// zero saturation and the mean of both alphas.
        /// </summary>
        public static Color InterpolateHSVThroughWhite(this Color begin, Color end, float t, float whiteBrightness = 1f)
        {
            // White darkness reduction
            float whiteDarknessFactor = 1f - Mathf.Abs(1f - t * 2f);
            whiteDarknessFactor *= whiteDarknessFactor;

            // choose bigger alpha
            Color alphaMax;
            if (t < 0.5f)
            {
                alphaMax = begin;
            }
            else
            {
                alphaMax = end;
            }

            // Interpolation
            Color ret;
            ret.r = alphaMax.r;
            ret.g = alphaMax.g * (1f - whiteDarknessFactor);
            ret.b = Mathf.Lerp(alphaMax.b, whiteBrightness, whiteDarknessFactor);
            ret.a = Mathf.Lerp(alphaMax.a, (begin.a + end.a) * 0.5f, whiteDarknessFactor);
            return ret;
        }
    }
}
