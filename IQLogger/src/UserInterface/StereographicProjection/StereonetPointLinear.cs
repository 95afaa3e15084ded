/*
 * Maps a trend alpha and plunge beta, in degrees, to an equal-distance plot. The radius is (90 -
 * beta) / 9, so beta 90 lands at the center and beta 0 at radius 10. ToPointL scales the result
 * and truncates it to whole pixels.
 */
using System;
using System.Windows;
using IQLogger.Extensions;

namespace IQLogger.UserInterface.StereographicProjection
{
    public class StereonetPointLinear
    {
        public StereonetPointLinear(double alpha, double beta)
        {
            // Alpha is in degrees; Math.Cos and Math.Sin take radians.
            if (alpha > 0)
            {
                XL = Math.Cos(alpha.ToRadian());
                YL = Math.Sin(alpha.ToRadian());
            }
            else
            {
                // A non-positive alpha is shifted by 360, so -30 becomes 330.
                XL = Math.Cos((360 + alpha).ToRadian());
                YL = Math.Sin((360 + alpha).ToRadian());
            }
            // The tuple assignment computes both right-hand values from the old XL and YL before
            // assigning, so XL takes the sine and YL the cosine. For example, alpha 90 and beta 45
            // give XL 5 and YL about 0.
            var size = 1.0 / 9;
            (XL, YL) = ((90 - beta) * size * YL, (90 - beta) * size * XL);
        }

        public double XL { get; set; }
        public double YL { get; set; }

        public Point ToPointL(double scale)
        {
            return new Point((int)(XL * scale), (int)(YL * scale));
        }
    }
}
