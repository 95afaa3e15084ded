using System.Windows.Media.Media3D;
using IQLogger.Calculations.Geology;

namespace IQLogger.Logger
{
    /// <summary>
    /// One reading's orientation: the tool's quaternions and the angles the structural
    /// calculations give for them in the reading's drillhole.
    /// </summary>
    public class OrientationFeature
    {
        public OrientationFeature()
        {
        }

        public OrientationFeature(Config config, double depth, Quaternion quaternion, Quaternion initialQuaternion, byte questionable,
            double? prevAlpha, double? prevBeta, double? prevDip, int? prevPlaneID)
        {
            Depth = depth;
            Quaternion = quaternion;
            InitialQuaternion = initialQuaternion;
            Questionable = questionable != 0 ? "True" : "False";
            PrevAlpha = prevAlpha;
            PrevBeta = prevBeta;
            PrevDip = prevDip;
            PrevPlaneID = prevPlaneID;
            Calculate(config);
        }

        public double Depth { get; set; }
        public Quaternion Quaternion { get; set; }
        public Quaternion InitialQuaternion { get; set; }
        public string Questionable { get; set; }
        public double AlphaAngle { get; set; }
        public double? BetaAngle { get; set; }
        public double? GammaAngle { get; set; }
        /// <summary>
        /// Dip and dip direction of a plane, plunge and plunge direction of a lineation.
        /// </summary>
        public double? Dip { get; set; }
        public double? DipDirection { get; set; }
        /// <summary>
        /// What the stereonet plots: the pole of a plane, the line itself for a lineation.
        /// </summary>
        public double? NormalTrend { get; set; }
        public double? NormalDip { get; set; }
        public string Movement { get; set; }
        public int? PlaneID { get; set; }
        public double? PrevAlpha { get; set; }
        public double? PrevBeta { get; set; }
        public double? PrevDip { get; set; }
        public int? PrevPlaneID { get; set; }

        /// <summary>
        /// A plane is measured against the initial quaternion and numbered after the preceding
        /// plane; a lineation lies on the preceding plane, so it takes that plane's alpha, beta and
        /// PlaneID and only its gamma from its own measurement.
        /// </summary>
        public void Calculate(Config config)
        {
            var bottomOfCore = config.CoreAlignment == CoreAlignment.BottomOfCore;

            if (config.StructureType == null || !config.StructureType.Contains("Lineation"))
            {
                AlphaAngle = Structural.CalculateAlpha(Quaternion, InitialQuaternion);
                BetaAngle = Structural.CalculateBeta(Quaternion, InitialQuaternion);
                GammaAngle = null;
                Dip = Structural.CalculatePlaneDip(AlphaAngle, BetaAngle.Value, config.Dip, config.Azimuth, bottomOfCore);
                DipDirection = Structural.CalculatePlaneDipDirection(AlphaAngle, BetaAngle.Value, config.Dip, config.Azimuth, bottomOfCore);
                NormalDip = Structural.CalculatePlanePoleDip(Dip.Value);
                NormalTrend = Structural.CalculatePlanePoleDipDirection(DipDirection.Value);
                PlaneID = (PrevPlaneID ?? 0) + 1;
            }
            else
            {
                AlphaAngle = PrevAlpha ?? 0;
                BetaAngle = PrevBeta ?? 0;
                GammaAngle = Structural.CalculateGamma(Quaternion, InitialQuaternion);
                Dip = Structural.CalculateLineationPlunge(AlphaAngle, BetaAngle.Value, config.Dip, config.Azimuth, GammaAngle.Value, bottomOfCore);
                DipDirection = Structural.CalculateLineationPlungeDirection(AlphaAngle, BetaAngle.Value, config.Dip, config.Azimuth, GammaAngle.Value, bottomOfCore);
                NormalDip = Dip;
                NormalTrend = DipDirection;
                PlaneID = PrevPlaneID;
            }
        }
    }
}
