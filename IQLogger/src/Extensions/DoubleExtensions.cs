using IQLogger.Calculations.Common;

namespace IQLogger.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// The tool's depth counts in centimetres; 30.48 of them make a foot.
        /// </summary>
        public static double ToFeet(this double centimetres)
        {
            return centimetres / 30.48;
        }

        public static double ToRadian(this double degrees)
        {
            return AngleHelpers.ToRadian(degrees);
        }
    }
}
