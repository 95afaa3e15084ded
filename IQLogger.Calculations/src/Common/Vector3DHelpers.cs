using System.Windows.Media.Media3D;

namespace IQLogger.Calculations.Common
{
	public static class Vector3DHelpers
	{
		// Unit vectors for x, y, and z axis.
		public readonly static Vector3D UnitX = new Vector3D(1, 0, 0);
		/// <summary>
		/// Vector3D is a struct, so callers get copies, and Negate on a copy never alters these.
		/// </summary>
		public readonly static Vector3D UnitY = new Vector3D(0, 1, 0);
		public readonly static Vector3D UnitZ = new Vector3D(0, 0, 1);

		/// <summary>
		/// Rotate a vector about another vector.
		/// </summary>
		/// <param name="vector1">The vector which needs rotating.</param>
		/// <param name="vector2">The vector to rotate vector1 about.</param>
		/// <param name="angle">The angle of rotation in degrees.</param>
		/// <returns>Rotated vector1.</returns>
		public static Vector3D RotateAboutVector(Vector3D vector1, Vector3D vector2, double angle)
		{
			// The angle is in degrees, as AxisAngleRotation3D takes it. Positive angles turn by
			// the right-hand rule about vector2.
			var axisAngle = new AxisAngleRotation3D(vector2, angle);
			var rotationTransform = new RotateTransform3D(axisAngle);

			return rotationTransform.Transform(vector1);
		}
	}
}
