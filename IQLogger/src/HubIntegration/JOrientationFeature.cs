/*
 * Flat JSON shape of an orientation feature for the hub. Quaternion components are split into
 * separate fields, and the nullable angles and PlaneID may hold null.
 */
using Newtonsoft.Json;
using System;

namespace IQLogger.HubIntegration
{
	/// <summary>
	/// JSON version of OrientationFeature Object
	/// </summary>
	public class JOrientationFeature
	{
		public float QuaternionX { get; set; }
		public float QuaternionY { get; set; }
		public float QuaternionZ { get; set; }
		public float QuaternionW { get; set; }
		/// <summary>
		/// Unlike the live quaternion, these are integers, so fractional components cannot be
		/// carried.
		/// </summary>
		public int InitialQuaternionX { get; set; }
		public int InitialQuaternionY { get; set; }
		public int InitialQuaternionZ { get; set; }
		public int InitialQuaternionW { get; set; }
		public float AlphaAngle { get; set; }
		public float BetaAngle { get; set; }
		public double? GammaAngle { get; set; }

		public string MovementDirection { get; set; }
		public float Depth { get; set; }
		public double? Dip { get; set; }
		public double? DipDirection { get; set; }
		public double? NormalTrend { get; set; }
		public double? NormalDip { get; set; }
		public string Questionable { get; set; }
		public int? PlaneID { get; set; }

	}
}
