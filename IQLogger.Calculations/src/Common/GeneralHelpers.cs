/*
 * Treats two doubles as equal when they differ by less than 0.01.
 */
using System;

namespace IQLogger.Calculations.Common
{
	public static class GeneralHelpers
	{
		public static bool LooseEqual(double a, double b)
		{
			return Math.Abs(b - a) < 0.01;
		}
	}
}
