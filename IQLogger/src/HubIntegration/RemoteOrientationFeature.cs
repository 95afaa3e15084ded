/*
 * Holds a measured orientation in hub form: a float quaternion beside an integer initial
 * quaternion, alpha, beta and gamma angles, depth, dip and dip direction, and normal trend and
 * dip. The nullable fields may be absent, and Questionable is kept as text.
 */
namespace IQLogger.HubIntegration
{
    public class RemoteOrientationFeature
    {
        public float QuaternionX { get; set; }
        public float QuaternionY { get; set; }
        public float QuaternionZ { get; set; }
        public float QuaternionW { get; set; }
        public int  InitialQuaternionX { get; set; }
        public int  InitialQuaternionY { get; set; }
        public int  InitialQuaternionZ { get; set; }
        public int  InitialQuaternionW { get; set; }
        public float AlphaAngle { get; set; }
        public double? BetaAngle { get; set; }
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
