using System.Windows.Media.Media3D;
using IQLogger.Calculations.Common;

namespace IQLogger.Extensions
{
    public static class QuaternionExtensions
    {
        /// <summary>
        /// The 3x3 rotation, in rows of three, from the reference to this measurement.
        /// </summary>
        public static double[] GetTransformation(this Quaternion measurement, Quaternion reference)
        {
            return QuaternionHelpers.GetTransformation(measurement, reference);
        }
    }
}
