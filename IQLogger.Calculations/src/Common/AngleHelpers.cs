/*
 * Converts angles between radians and degrees.
 */
using System;

namespace IQLogger.Calculations.Common
{
	public static class AngleHelpers
	{
		public static double ToDegree(double d)
		{
			// Adding 360 before the modulo maps -π/2 to 270, not -90.
			return (d * 180 / Math.PI + 360) % 360;
		}

		public static double ToRadian(double d)
		{
			return d * Math.PI / 180;
		}
	}
}
