/*
 * A drillhole as stored in LiteDB and sent as JSON: its geometry, core settings, logger name and
 * chosen structures, with validation reporting into the inherited Errors list.
 */
using System.Collections.Generic;
using System.Linq;
using IQLogger.HubIntegration;
using IQLogger.Logger.Validators;
using LiteDB;
using Newtonsoft.Json;

namespace IQLogger.Logger
{
    public class Drillhole : BaseEntity
    {
        public Project Project { get; set; }
        public string Name { get; set; }
        public CoreType CoreType { get; set; }
        public CoreAlignment CoreAlignment { get; set; }
        public double CoreDiameter { get; set; }
        public double Depth { get; set; }
        public double Dip { get; set; }
        public double TrueNorthAzimuth { get; set; }
        public double MineGridAzimuth { get; set; }
        public double MagneticAzimuth { get; set; }
        public int NumOfLoggerRecords { get; set; }
        public string LoggerName { get; set; }

        public IList<string> Structures { get; set; }
        public IList<string> Movements { get; set; }

        public OrientationDrillhole OrientationDrillhole { get; set; }
        [BsonIgnore]
        [JsonIgnore]
        public string SyncStatusImage
        {
            get
            {
                // Anything not yet Synced shows red; both serializers ignore this property, so it
                // is neither stored nor sent.
                return SyncStatus != SyncStatusEnum.Synced ? "../Resources/red.png" : "../Resources/green.png";
            }
        }

        public Drillhole()
        {
            // A new drillhole starts with every available structure selected, the same default a
            // new Project gets.
            Structures = Project.AvailableStructures.Select(x => x.Structure).ToList();
        }

        public void Validate(IEnumerable<Drillhole> existingDrillholes, Drillhole selectedDrillhole)
        {
            // Errors is cleared first, so it holds only the results of this run.
            Errors.Clear();
            var drillholes = existingDrillholes.ToList();
            ValidateText(Name, 50, existingDrillholes.Select(x => x.Name), "Drillhole", selectedDrillhole, drillholes);
            ValidateRange(Dip, -90, 90, "Dip", "°");
            // Depth is labelled with the owning project's unit, so Project must be set before
            // validating.
            ValidateRange(Depth, 0, 25000, "Depth", Project.Unit.ToString());
            ValidateRange(TrueNorthAzimuth, 0, 360, "TrueNorthAzimuth", "°");
            ValidateRange(MineGridAzimuth, 0, 360, "MineGridAzimuth", "°");
            ValidateRange(MagneticAzimuth, 0, 360, "MagneticAzimuth", "°");
        }

        public void ValidateConfiguration()
        {
            Errors.Clear();
            // An empty list stands in for existing names, so the logger name is never compared
            // with others.
            ValidateText(LoggerName, 50, new string[] { }, "Logger");
            ValidateList(Structures, "Feature");
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
