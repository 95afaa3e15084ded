/*
 * A project as stored in LiteDB and sent as JSON: its name, unit, angle offsets, structure and
 * mode lists, and the structures and custom lists pulled from the hub, with validation reporting
 * into the inherited Errors list.
 */
using System.Collections.Generic;
using System.Linq;
using IQLogger.HubIntegration;
using IQLogger.Logger.Validators;
using LiteDB;
using Newtonsoft.Json;

namespace IQLogger.Logger
{
    public class Project : BaseEntity
    {
        public string Name { get; set; }
        public UnitOfMeasureEnum Unit { get; set; }
        public double? MineGridOffset { get; set; }
        public double? MagneticDeclinationOffset { get; set; }
        public IList<string> Structures { get; set; }
        public IList<string> StructuralModeList1 { get; set; }
        public IList<string> StructuralModeList2 { get; set; }
        public IList<string> GeoTechModeList1 { get; set; }
        public IList<string> GeoTechModeList2 { get; set; }
        public int NumOfDrillholes { get; set; }
        public List<RemoteStructure> PulledStructureList { get; set; }
        public List<RemoteCustomList> PulledCustomList { get; set; }
        public string DisplayTitle1 { get; set; }
        public string DisplayTitle2 { get; set; }
        public string[] HubStructures { get; set; }
        [BsonIgnore]
        [JsonIgnore]
        public string SyncStatusImage
        {
            get
            {
                // Red unless Synced; this property is excluded from both storage and JSON.
                return SyncStatus != SyncStatusEnum.Synced ? "../Resources/red.png" : "../Resources/green.png";
            }
        }

        /// <summary>
        /// Built once before the type is first used, one StructureFilter per entry of
        /// StructureFilter.AvailableStructures; Drillhole's constructor reads it too.
        /// </summary>
        public static readonly StructureFilter[] AvailableStructures = StructureFilter.AvailableStructures.Select(x => new StructureFilter(x)).ToArray();

        public Project()
        {
            // A new project starts with every available structure selected.
            Structures = AvailableStructures.Select(x => x.Structure).ToList();
        }

        public void Validate(IEnumerable<Project> existingProjects)
        {
            Errors.Clear();
            ValidateText(Name, 50, existingProjects.Select(x => x.Name), "Project");
            // Both offsets are nullable and checked on the same range, -360 to 360 degrees.
            ValidateRange(MineGridOffset, -360, 360, "MineGridOffset", "°");
            ValidateRange(MagneticDeclinationOffset, -360, 360, "MagneticDeclinationOffset", "°");
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
