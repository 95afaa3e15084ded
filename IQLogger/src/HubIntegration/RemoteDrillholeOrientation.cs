/*
 * Holds a canvas point and an optional normal dip and trend for a drillhole orientation.
 */
namespace IQLogger.HubIntegration
{
    public class RemoteDrillholeOrientation
    {
        public double DrillCanvasPtX { get; set; }
        public double DrillCanvasPtY { get; set; }
        public double? NormalDip { get; set; }
        public double? NormalTrend { get; set; }
    }
}
