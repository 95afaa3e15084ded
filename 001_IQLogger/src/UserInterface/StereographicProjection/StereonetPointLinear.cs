using System;
using System.Windows;

namespace IQLogger.UserInterface.StereographicProjection
{
    public class StereonetPointLinear
    {
        public StereonetPointLinear(double alpha, double beta)
        {
            // Math.Cos and Math.Sin take radians, so alpha is used here as a radian value.
            if (alpha > 0)
            {
                XL = Math.Cos(alpha);
                YL = Math.Sin(alpha);
            }
            else
            {
                XL = Math.Cos(360 + alpha);
                YL = Math.Sin(360 + alpha);
            }
            var size = 1.0;

            // Size is 1/9, so (90 - beta)/9 runs from 0 at beta 90 to 20 at beta -90.
            size /= 9;
            XL = (90 - beta) * size * YL;
            YL = (90 - beta) * size * XL;
        }

        public double XL { get; set; }
        public double YL { get; set; }

        public Point ToPointL(double scale)
        {
            return new Point((int)(XL * scale), (int)(YL * scale));
        }
    }
}
