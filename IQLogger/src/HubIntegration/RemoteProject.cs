/*
 * Holds one hub project: its name, unit text and offset texts, plus its structures, custom lists
 * and drillholes, which LoggerSync merges into local data.
 */
using System.Collections.Generic;

namespace IQLogger.HubIntegration
{
    public class RemoteProject
    {
        public string Id { get; set; }
        public string Project { get; set; }
        public string UnitofMeasure { get; set; }  // METERS or FEET
        public string MineGridOffset { get; set; }
        public string MagneticDeclinationOffset { get; set; }
        public List<RemoteStructure> Structures { get; set; }
        public List<RemoteCustomList> CustomLists { get; set; }
        public List<RemoteDrillhole> Drillholes { get; set; }
    }
}
