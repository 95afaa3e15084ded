/*
 * Turns one stored logger reading into the upload record sent to the hub, copying fields from the
 * reading and from its drillhole, that drillhole's project, the reading's configuration and its
 * orientation feature. The class has no state and one static method, so calls need no order. Every
 * nested object is read without a null check, so a reading missing its drillhole, project, config,
 * orientation feature or drillhole orientation throws a NullReferenceException before anything is
 * built. Numeric values are narrowed from wider types to the float or int fields the upload shape
 * uses.
 */
using IQLogger.Logger;
using System.Reflection;

namespace IQLogger.HubIntegration
{
    /// <summary>
    /// Kept as an instance class, but its only member is static, so callers use it without creating
    /// one.
    /// </summary>
    public class RemoteLoggerRecordFactory
    {
        /// <summary>
        /// Maps a local reading to the upload shape; the software version is this assembly's
        /// version, not the tool firmware.
        /// </summary>
        public static RemoteLoggerRecord CreatePushData(LoggerRecord record)
        {
            // Some values are not copied as-is: Type is always "Structural" and CoreDiameter is
            // always 1. Config Dip changes sign, so a stored dip of 60 is sent as -60. The current
            // quaternion is narrowed to float, but the initial quaternion is cast to int, which
            // truncates toward zero, so 0.7 and -0.9 are both sent as 0. RowNumber is sent as
            // text, so 12 becomes "12".
            return new RemoteLoggerRecord
            {
                ProjectName = record.Drillhole.Project.Name,
                DrillholeName = record.Drillhole.Name,
                Type = "Structural",
                BatteryStatus = record.BatteryStatus,
                LoggerRecordId = record.Id,
                RowNumber = record.RowNumber.ToString(),
                ReadingDate = record.DateTime,
                UnitOfMeasure = record.Drillhole.Project.Unit.ToString(),       //Read only field
                CanvasPointX = record.CanvasCoordinates.X,
                CanvasPointY = record.CanvasCoordinates.Y,
                Notes = record.Notes,
                MetaDataList1 = record.CustomList1Item,
                MetaDataList2 = record.CustomList2Item,
                FirmwareVersion = record.Firmware,
                SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ToolSerialNumber = record.serialNumber,

                Config = new RemoteConfig
                {
                    Structure = new RemoteStructure { Name = record.Config.Structure, Description = record.Config.StructureDesc, Code = record.Config.StructureCode, Type = record.Config.StructureType },
                    CoreAlignment = record.Config.CoreAlignment.ToString(),
                    Depth = (float)record.Config.Depth,
                    Dip = -1 * (float)record.Config.Dip,
                    Azimuth = (float)record.Config.Azimuth,
                    CoreDiameter = 1,
                    LoggerName = record.Config.LoggerName
                },

                OrientationFeature = new RemoteOrientationFeature
                {
                    QuaternionX = (float)record.OrientationFeature.Quaternion.X,
                    QuaternionY = (float)record.OrientationFeature.Quaternion.Y,
                    QuaternionZ = (float)record.OrientationFeature.Quaternion.Z,
                    QuaternionW = (float)record.OrientationFeature.Quaternion.W,
                    InitialQuaternionX = (int)record.OrientationFeature.InitialQuaternion.X,
                    InitialQuaternionY = (int)record.OrientationFeature.InitialQuaternion.Y,
                    InitialQuaternionZ = (int)record.OrientationFeature.InitialQuaternion.Z,
                    InitialQuaternionW = (int)record.OrientationFeature.InitialQuaternion.W,
                    AlphaAngle = (float)record.OrientationFeature.AlphaAngle,
                    BetaAngle = record.OrientationFeature.BetaAngle,
                    GammaAngle = record.OrientationFeature.GammaAngle,
                    MovementDirection = record.OrientationFeature.Movement,
                    Depth = (float)record.OrientationFeature.Depth,
                    Dip = record.OrientationFeature.Dip,
                    DipDirection = record.OrientationFeature.DipDirection,
                    NormalTrend = record.OrientationFeature.NormalTrend,
                    NormalDip = record.OrientationFeature.NormalDip,
                    Questionable = record.OrientationFeature.Questionable,
                    PlaneID = record.OrientationFeature.PlaneID
                },

                DrillholeOrientation = new RemoteDrillholeOrientation
                {
                    NormalDip = record.Drillhole.OrientationDrillhole.NormalDip,
                    NormalTrend = record.Drillhole.OrientationDrillhole.NormalTrend,
                    DrillCanvasPtX = record.Drillhole.OrientationDrillhole.CanvasCoordinates.X,
                    DrillCanvasPtY = record.Drillhole.OrientationDrillhole.CanvasCoordinates.Y
                }
            };
        }
    }
}
