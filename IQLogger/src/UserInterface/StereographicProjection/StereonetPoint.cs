using System;
using System.Windows;
using System.Windows.Media.Media3D;
using IQLogger.Extensions;

namespace IQLogger.UserInterface.StereographicProjection
{
    public class StereonetPoint
    {
        public StereonetPoint(double alpha, double beta, double phi = 0, bool lowerHalf = true)
        {
            // transformation to Cartesian coordinates
            var v = new Vector3D()
            {
                X = Cos(alpha) * Cos(beta),
                Y = Sin(alpha) * Cos(beta),
                Z = -Sin(beta),
            };

            // For a lower-half point, the vector is flipped when sin(beta) is negative; at beta 0 it
            // stays on the primitive circle.
            if (lowerHalf && Sin(beta) < 0)
                v *= -1;

            // Phi is a rotation in degrees about -Y; a phi of 0 leaves the vector unchanged.
            var matrix = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, -1, 0), phi)).Value;

            v *= matrix;
            
            // stereographic projection from north pole.
            X = v.Y / (1 - v.Z);
            Y = -v.X / (1 - v.Z);
        }

        public double X { get; set; }
        public double Y { get; set; }

        public Point ToPoint(double scale)
        {
            // Both coordinates are truncated to whole pixels toward zero.
            return new Point((int)(X * scale), (int)(Y * scale));
        }

        public override string ToString()
        {
            return $"({X}, {Y})";
        }

        private double Sin(double degrees)
        {
            return Math.Sin(degrees.ToRadian());
        }

        private double Cos(double degrees)
        {
            return Math.Cos(degrees.ToRadian());
        }
    }
}
