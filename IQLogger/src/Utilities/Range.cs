using System;
using System.Collections.Generic;

namespace IQLogger.Utilities
{
    /// <summary>
    /// Evenly spaced values from start towards end, in either direction; step is the distance
    /// between two values.
    /// </summary>
    public static class Range
    {
        public static IEnumerable<double> Inclusive(double start, double end, double step)
        {
            return Values(start, end, step, 1);
        }

        public static IEnumerable<double> Exclusive(double start, double end, double step)
        {
            return Values(start, end, step, 0);
        }

        private static IEnumerable<double> Values(double start, double end, double step, int extra)
        {
            var direction = Math.Sign(end - start);
            var count = (int)Math.Round(Math.Abs(end - start) / step) + extra;
            for (var i = 0; i < count; i++)
            {
                yield return start + direction * i * step;
            }
        }
    }
}
