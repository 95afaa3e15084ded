using System.Windows;

namespace IQLogger.Logger
{
    /// <summary>
    /// The drillhole's own line on the stereonet: its trend is the azimuth and its plunge the dip,
    /// a positive value meaning upward.
    /// </summary>
    public class OrientationDrillhole
    {
        public OrientationDrillhole()
        {
        }

        public OrientationDrillhole(double dip, double azimuth)
        {
            NormalTrend = azimuth;
            NormalDip = dip;
        }

        public double? NormalTrend { get; set; }
        public double? NormalDip { get; set; }

        /// <summary>
        /// Where the stereonet last drew the drillhole, relative to its centre.
        /// </summary>
        public Point CanvasCoordinates { get; set; }
    }
}
