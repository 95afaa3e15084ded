/*
 * Carries one logger reading in hub form, identified by project, drillhole and record id. Most
 * scalar values, including row number and reading date, are kept as text. Nested objects hold the
 * reading's configuration, the measured orientation feature and the drillhole orientation.
 */
namespace IQLogger.HubIntegration
{
    public class RemoteLoggerRecord
    {
        public string ProjectName { get; set; }
        public string DrillholeName { get; set; }
        public string LoggerRecordId { get; set; }
        public string Type { get; set; }             // Structural, Geotech
        public double BatteryStatus { get; set; }
        public string RowNumber { get; set; }
        public string ReadingDate { get; set; }
        public string UnitOfMeasure { get; set; }        //Read only field
        public double CanvasPointX { get; set; }
        public double CanvasPointY { get; set; }
        public string Notes { get; set; }
        public string MetaDataList1 { get; set; }
        public string MetaDataList2 { get; set; }
        public string FirmwareVersion { get; set; }
        public string SoftwareVersion { get; set; }
        public string ToolSerialNumber { get; set; }
        public RemoteConfig Config { get; set; }
        public RemoteOrientationFeature OrientationFeature { get; set; }
        public RemoteDrillholeOrientation DrillholeOrientation { get; set; }
    }
}
