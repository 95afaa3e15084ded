namespace IQLogger.HubIntegration
{
	/// <summary>
	/// JSON version of DrillholeOrientation
	/// </summary>
	public class JDrillholeOrientation
	{
		public double DrillCanvasPtX { get; set; }
		public double DrillCanvasPtY { get; set; }
		public double? NormalDip { get; set; }
		public double? NormalTrend { get; set; }
	}
}
