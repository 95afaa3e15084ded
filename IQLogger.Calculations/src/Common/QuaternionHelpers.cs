using System;
using System.Windows.Media.Media3D;

namespace IQLogger.Calculations.Common
{
	public static class QuaternionHelpers
	{
		// Start quaternions.
		private static readonly Quaternion QuaternionX = new Quaternion(1, 0, 0, 0);
		/// <summary>
		/// These are pure quaternions (W zero) for the unit axes, so q * v * conjugate(q) rotates
		/// them by q.
		/// </summary>
		private static readonly Quaternion QuaternionY = new Quaternion(0, 1, 0, 0);
		private static readonly Quaternion QuaternionZ = new Quaternion(0, 0, 1, 0);

		public static Quaternion Conjugated(Quaternion quaternion)
		{
			// Quaternion is a struct, so only this copy is conjugated and the caller's value is
			// untouched.
			var q = quaternion;
			q.Conjugate();
			return q;
		}

		public static double DotProduct(Quaternion quaternion, Quaternion another)
		{
			// Only the vector parts are used. For a unit quaternion, q * v * conjugate(q) has zero
			// W, so nothing is lost.
			var v = new Vector3D(quaternion.X, quaternion.Y, quaternion.Z);
			var v2 = new Vector3D(another.X, another.Y, another.Z);
			return Vector3D.DotProduct(v, v2);
		}

		/// <summary>
		/// Get the transformation between two quaternions in the measurement.
		/// </summary>
		/// <param name="measurement">The measurement quaternion.</param>
		/// <param name="reference">The reference quaternion. The difference is taken, so QuaternionIdentity should always work.</param>
		/// <returns>The transformation between the two.</returns>
		public static double[] GetTransformation(Quaternion measurement, Quaternion reference)
		{
			// Invert our reference quaternion to instead rotate to the measurement rather than from.
			reference = new Quaternion(-reference.X, -reference.Y, -reference.Z, reference.W);

			// Conjugate both quaternions before use.
			var measurementConjugated = Conjugated(measurement);
			// The reference was already conjugated above, so this is the original reference again.
			var referenceConjugated = Conjugated(reference);

			// Rotate the start vectors about the rotations.
			var measurementX = measurement * QuaternionX * measurementConjugated;
			var measurementY = measurement * QuaternionY * measurementConjugated;
			var measurementZ = measurement * QuaternionZ * measurementConjugated;

			// Because of that swap, this applies the original reference rotation in the same sense
			// as the measurement. The returned array is a row-major 3x3 matrix where entry 3*i + j
			// is measurement axis i dotted with reference axis j. Unit quaternions are assumed.
			var referenceX = referenceConjugated * QuaternionX * reference;
			var referenceY = referenceConjugated * QuaternionY * reference;
			var referenceZ = referenceConjugated * QuaternionZ * reference;

			// Obtain the transform from the mesurement to the reference.
			return new []
			{
				DotProduct(measurementX, referenceX),
				DotProduct(measurementX, referenceY),
				DotProduct(measurementX, referenceZ),

				DotProduct(measurementY, referenceX),
				DotProduct(measurementY, referenceY),
				DotProduct(measurementY, referenceZ),

				DotProduct(measurementZ, referenceX),
				DotProduct(measurementZ, referenceY),
				DotProduct(measurementZ, referenceZ)
			};
		}

		/// <summary>
		/// Angles are in radians: roll about X, pitch about Y and yaw about Z, composed yaw then
		/// pitch then roll. The parameter order differs from the axis order.
		/// </summary>
		public static Quaternion CreateQuaternionFromEulerAngles(double pitch, double roll, double yaw)
		{
			double angleX = Math.Cos(yaw * 0.5) * Math.Sin(roll * 0.5) * Math.Cos(pitch * 0.5) - Math.Sin(yaw * 0.5) * Math.Cos(roll * 0.5) * Math.Sin(pitch * 0.5);

			double angleY = Math.Cos(yaw * 0.5) * Math.Cos(roll * 0.5) * Math.Sin(pitch * 0.5) + Math.Sin(yaw * 0.5) * Math.Sin(roll * 0.5) * Math.Cos(pitch * 0.5);

			double angleZ = Math.Sin(yaw * 0.5) * Math.Cos(roll * 0.5) * Math.Cos(pitch * 0.5) - Math.Cos(yaw * 0.5) * Math.Sin(roll * 0.5) * Math.Sin(pitch * 0.5);

			double w = Math.Cos(yaw * 0.5) * Math.Cos(roll * 0.5) * Math.Cos(pitch * 0.5) + Math.Sin(yaw * 0.5) * Math.Sin(roll * 0.5) * Math.Sin(pitch * 0.5);

			return new Quaternion(angleX, angleY, angleZ, w);
		}
	}
}
