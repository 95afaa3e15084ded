using System;
using System.Windows.Media.Media3D;
using IQLogger.Calculations.Common;

namespace IQLogger.Calculations.Geology
{
	/// <summary>
	/// The core axis starts along +X and +Z is vertical. Drillhole dip tilts the core about Y, and
	/// local horizontal angles become bearings by adding the drillhole azimuth. All angles are in
	/// degrees.
	/// </summary>
	public static class Structural
	{
		/// <summary>
		/// Calculate alpha - the angle around core axis of the ellipse's normal vector.
		/// </summary>
		/// <param name="measurement">Measurement quaternion from the instrument.</param>
		/// <param name="reference">Reference quaternion that sets up the scene.</param>
		/// <returns>Alpha angle in degrees.</returns>
		public static double CalculateAlpha(Quaternion measurement, Quaternion? reference)
		{
			var ellipseNormalVector = CalculateEllipseNormalVector(measurement, reference);
			// AngleBetween gives 0..180, so folding about 90 yields the plane-to-axis angle in
			// 0..90 whichever way the normal points. For example, 30 and 150 both give alpha 60,
			// and a normal along the axis gives 90.
			var alpha = Vector3D.AngleBetween(ellipseNormalVector, Vector3DHelpers.UnitX);

			if (alpha > 90) return alpha - 90;
			return 90 - alpha;
		}

		/// <summary>
		/// Calculate beta - the clockwise angle around the X-axis of the normal vector, measured from the bottom of the core.
		/// </summary>
		/// <param name="measurement">Measurement quaternion from the instrument.</param>
		/// <param name="reference">Reference quaternion that sets up the scene.</param>
		/// <returns>Beta angle in degrees.</returns>
		public static double CalculateBeta(Quaternion measurement, Quaternion? reference)
		{
			var normalVector = CalculateEllipseNormalVector(measurement, reference);
			// ToDegree already wraps this into 0..360.
			var beta = AngleHelpers.ToDegree(Math.Atan2(-normalVector.Y, normalVector.Z));

			// A normal pointing back along the core axis describes the same plane from the other
			// side, so beta moves half a turn.
			if (normalVector.X < 0)
			{
				beta += 180;
			}

			// This wraps again after the +180, so for example 270 becomes 90.
			beta = (beta + 360) % 360;

			return beta;
		}

		/// <summary>
		/// Calculate the dip of the plane.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <param name="drillholeAzimuth">Drillhole azimuth in degrees.</param>
		/// <param name="bottomOfCore">True if the measured orientations are from the bottom of the core.</param>
		/// <returns>Plane Dip in degrees</returns>
		public static double CalculatePlaneDip(double alpha, double beta, double drillholeDip, double drillholeAzimuth, bool bottomOfCore)
		{			
			// Top-of-core readings are half a turn from bottom-of-core ones, so beta is moved onto
			// the bottom reference.
			if (!bottomOfCore)
			{
				beta += 180;
			}

			var ellipseNormalVector = CalculateEllipseNormalVector(alpha, beta, drillholeDip);
			var angleToZAxis = Vector3D.AngleBetween(ellipseNormalVector, Vector3DHelpers.UnitZ);

			// The normal may point up or down, and folding keeps the dip in 0..90. For example,
			// 120 becomes 60.
			if (angleToZAxis > 90)
			{
				angleToZAxis = 180 - angleToZAxis;
			}

			return angleToZAxis;
		}

		/// <summary>
		/// Calculate the dip direction of the plane.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <param name="drillholeAzimuth">Drillhole azimuth in degrees.</param>
		/// <param name="bottomOfCore">True if the measured orientations are from the bottom of the core.</param>
		/// <returns>The dip direction of the plane in degrees (includes drillhole azimuth).</returns>
		public static double CalculatePlaneDipDirection(double alpha, double beta, double drillholeDip, double drillholeAzimuth, bool bottomOfCore)
		{
			// Same half-turn shift onto the bottom-of-core reference as in CalculatePlaneDip.
			if (!bottomOfCore)
			{
				beta += 180;
			}

			var ellipseNormalVector = CalculateEllipseNormalVector(alpha, beta, drillholeDip);
			var angleToZAxis = Vector3D.AngleBetween(ellipseNormalVector, Vector3DHelpers.UnitZ);
			// This is the horizontal direction of the normal, measured from the hole's heading.
			var azimuth = Math.Atan2(ellipseNormalVector.Y, ellipseNormalVector.X);
			azimuth = AngleHelpers.ToDegree(azimuth);

			// A downward normal is flipped because the horizontal part of the upward normal points
			// down-dip.
			if (angleToZAxis > 90)
			{
				angleToZAxis = 180 - angleToZAxis;
				azimuth = 180 + azimuth;
			}

			var dipDirection = azimuth;
			dipDirection += drillholeAzimuth;
			// Adding 180 and the hole azimuth can pass 360, and this wraps any value above -360
			// back into 0..360.
			dipDirection = (dipDirection + 360) % 360;

			return dipDirection;
		}

		/// <summary>
		/// Calculate gamma - the clockwise angle that the bottom of the core makes to the ellipse's pole.
		/// Measured from the bottom of the core towards the up direction of the core orientation.
		/// </summary>
		/// <param name="measurement">Measurement quaternion from the instrument.</param>
		/// <param name="reference">Reference quaternion that sets up the scene.</param>
		/// <returns>Gamma angle in degrees.</returns>
		public static double CalculateGamma(Quaternion measurement, Quaternion reference)
		{
			var beta = CalculateBeta(measurement, reference);

			// Beta and beta + 180 describe the same trace, so beta is folded to 0..180 first.
			if (beta >= 180) beta -= 180;

			var gamma = 90 + beta;
			
			// The result lies in (0, 180]. For example, beta 30 gives 120, beta 120 gives 30, and
			// beta 90 gives 180.
			if (gamma > 180) gamma -= 180;

			return gamma;
		}

		/// <summary>
		/// Calculate gamma from beta using a known gamma.
		/// </summary>
		/// <param name="gamma">Gamma angle (from other orientation) in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <returns>Gamma angle in degrees.</returns>
		public static double GammaFromBeta(double gamma, double beta)
		{
			// For example, gamma 100 and beta 30 give 360 + 70 = 430, which becomes 70. With both
			// inputs in 0..360, the result stays in 0..360.
			var offset360 = 360 - (beta - gamma);
			return offset360 % 360;
		}

		/// <summary>
		/// The pole is perpendicular to the plane, so a 30 degree dip gives a 60 degree pole.
		/// </summary>
		public static double CalculatePlanePoleDip(double dip)
		{
			return 90 - dip;
		}

		public static double CalculatePlanePoleDipDirection(double dipDirection)
		{
			// The pole points opposite the dip direction, so for example 300 gives 120. An input
			// below -180 stays negative, because % keeps the sign.
			return (dipDirection + 180) % 360;
		}

		/// <summary>
		/// Calculate the plunge of the lineation.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <param name="drillholeAzimuth">Drillhole azimuth in degrees.</param>
		/// <param name="gamma">Gamma angle in degrees.</param>
		/// <param name="bottomOfCore">True if the measured orientations are from the bottom of the core.</param>
		/// <returns>The plunge of the lineation.</returns>
		public static double CalculateLineationPlunge(double alpha, double beta, double drillholeDip, double drillholeAzimuth, double gamma, bool bottomOfCore)
		{
			// Same half-turn shift onto the bottom-of-core reference as in CalculatePlaneDip.
			if (!bottomOfCore)
			{
				beta += 180;
			}

			var lineation = CalculateLineation(alpha, beta, drillholeDip, gamma);
			// 90 minus the angle to vertical is the elevation of the line, in -90..90.
			var plunge = 90 - Vector3D.AngleBetween(lineation, Vector3DHelpers.UnitZ);
			
			// A line has no sign, so its up and down ends give the same plunge.
			if (plunge < 0) plunge = -plunge;

			return plunge;
		}

		/// <summary>
		/// Calculate the plunge direction of the lineation.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <param name="drillholeAzimuth">Drillhole azimuth in degrees.</param>
		/// <param name="gamma">Gamma angle in degrees.</param>
		/// <param name="bottomOfCore">True if the measured orientations are from the bottom of the core.</param>
		/// <returns>The plunge direction of the lineation (includes drillhole azimuth).</returns>
		public static double CalculateLineationPlungeDirection(double alpha, double beta, double drillholeDip, double drillholeAzimuth, double gamma, bool bottomOfCore)
		{
			// Same half-turn shift onto the bottom-of-core reference as in CalculatePlaneDip.
			if (!bottomOfCore)
			{
				beta += 180;
			}

			var lineation = CalculateLineation(alpha, beta, drillholeDip, gamma);
			var plungeDirection = AngleHelpers.ToDegree(Math.Atan2(lineation.Y, lineation.X));
			var plunge = 90 - Vector3D.AngleBetween(lineation, Vector3DHelpers.UnitZ);
			
			// An upward-pointing vector is turned to its downward end, which the plunge direction
			// refers to.
			if (plunge > 0) plungeDirection += 180;
			// Within 0.01 degrees of vertical the horizontal direction is meaningless, so it is
			// pinned to 0 before the hole azimuth is added.
			if (GeneralHelpers.LooseEqual(plunge, 90) || GeneralHelpers.LooseEqual(plunge, -90)) plungeDirection = 0;

			plungeDirection += drillholeAzimuth;
			plungeDirection = (plungeDirection + 360) % 360;

			return plungeDirection;
		}

		/// <summary>
		/// Calculate the vector normal to the ellipse (plane) made by the orientation.
		/// </summary>
		/// <param name="measurement">Measurement quaternion from the instrument.</param>
		/// <param name="reference">Reference quaternion that sets up the scene.</param>
		/// <returns>The normal vector.</returns>
		private static Vector3D CalculateEllipseNormalVector(Quaternion measurement, Quaternion? reference)
		{
			// A null reference uses the identity quaternion, so only the measurement rotation
			// applies. Indices 6..8 of the result are the instrument Z axis expressed in reference
			// axes.
			var values = QuaternionHelpers.GetTransformation(measurement, reference ?? new Quaternion(0, 0, 0, 1));

			// Our reference space is rotated 0.5 Pi about the x-axis, so represent this in our calculations.
			return new Vector3D(values[7], values[6], values[8]);
		}

		/// <summary>
		/// Calculate the vector normal to the ellipse (plane) made by the orientation from the measurement angles.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <returns>The normal vector.</returns>
		private static Vector3D CalculateEllipseNormalVector(double alpha, double beta, double drillholeDip)
		{
			// Order matters. First tilt by alpha about Y, then spin by beta about the core axis X,
			// then tilt the whole core by the hole dip. Alpha 90 with beta and dip 0 leaves the
			// normal along X, which is a plane square to the core.
			var normalVector = Vector3DHelpers.UnitZ;
			normalVector = Vector3DHelpers.RotateAboutVector(normalVector, Vector3DHelpers.UnitY, alpha);
			normalVector = Vector3DHelpers.RotateAboutVector(normalVector, Vector3DHelpers.UnitX, -beta);
			normalVector = Vector3DHelpers.RotateAboutVector(normalVector, Vector3DHelpers.UnitY, -drillholeDip);

			return normalVector;
		}

		/// <summary>
		/// Calculate the vector for the lineation.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <param name="gamma">Gamma angle in degrees.</param>
		/// <returns>The vector for the lineation.</returns>
		private static Vector3D CalculateLineation(double alpha, double beta, double drillholeDip, double gamma)
		{
			var normalVector = CalculateEllipseNormalVector(alpha, beta, drillholeDip);
			var bottomOfEllipseVector = CalculateBottomOfEllipseVector(alpha, beta, drillholeDip);

			// Negating the axis reverses the rotation sense, so gamma runs the opposite way about
			// the normal.
			normalVector.Negate();

			// Rotating about the normal keeps the lineation within the plane.
			var lineation = Vector3DHelpers.RotateAboutVector(bottomOfEllipseVector, normalVector, gamma);
			
			return lineation;
		}

		/// <summary>
		/// Calculate the direction of the bottom of the ellipse from the orientation.
		/// </summary>
		/// <param name="alpha">Alpha angle in degrees.</param>
		/// <param name="beta">Beta angle in degrees.</param>
		/// <param name="drillholeDip">Drillhole dip in degrees.</param>
		/// <returns>The bottom of the ellipse from the orientation.</returns>
		private static Vector3D CalculateBottomOfEllipseVector(double alpha, double beta, double drillholeDip)
		{
			// This starts perpendicular to the starting normal (0,0,1). The same rotations
			// preserve that, so the vector lies in the plane.
			var zeroDegreesVector = Vector3DHelpers.UnitX;
			zeroDegreesVector = Vector3DHelpers.RotateAboutVector(zeroDegreesVector, Vector3DHelpers.UnitY, alpha);
			zeroDegreesVector = Vector3DHelpers.RotateAboutVector(zeroDegreesVector, Vector3DHelpers.UnitX, -beta);
			zeroDegreesVector = Vector3DHelpers.RotateAboutVector(zeroDegreesVector, Vector3DHelpers.UnitY, -drillholeDip);

			return zeroDegreesVector;
		}
	}
}
