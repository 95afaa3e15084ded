/*
 * Checks stereographic projection points against known plotted coordinates, to within a tolerance
 * of 1e-7.
 */
using IQLogger.UserInterface.StereographicProjection;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class StereonetPointTest
    {
        [Platform("Win", Reason = "StereonetPoint uses WPF's Vector3D and Point, which run only on Windows")]
        [TestCase(-138.42043846, 52.37507258, 0, true, -0.2260892, 0.25483344)]
        [TestCase(90, 0, 0, true, 1, 0)]
        public void CalculatesCorrectly(double alpha, double beta, double phi, bool lowerHalf, double x, double y)
        {
            var p = new StereonetPoint(alpha, beta, phi, lowerHalf);

            p.X.ShouldBe(x, 0.0000001);
            p.Y.ShouldBe(y, 0.0000001);
        }

        /// <summary>
        /// Alpha in degrees, each coordinate from the angle's own cosine or sine.
        /// </summary>
        [Test]
        public void LinearPointTakesAlphaInDegrees()
        {
            // The expected values imply a radius of 10, with X from the sine and Y from the
            // cosine: 10·sin 30° = 5 and 10·cos 30° ≈ 8.660.
            var p = new StereonetPointLinear(30, 0);

            p.XL.ShouldBe(5, 0.0000001);
            p.YL.ShouldBe(10 * System.Math.Sqrt(3) / 2, 0.0000001);
        }
    }
}
