using CsvHelper.Configuration;

namespace IQLogger.Export
{
    using IQLogger.Logger;

    /// <summary>
    /// Defines the <see cref="DrillholeMap" />
    /// </summary>
    public sealed class DrillholeMap : CsvHelper.Configuration.ClassMap<IQLogger.Logger.Drillhole>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DrillholeMap"/> class.
        /// </summary>
        public DrillholeMap()
        {
            // The project columns come first in each row, followed by the hole's own columns.
            References<ProjectMap>(m => m.Project);
            // The hole Name is written under the header "HoleID".
            Map(m => m.Name).Name("HoleID");
            Map(m => m.CoreType).Name("CoreType");
            Map(m => m.Depth).Name("HolePlanDepth");
            Map(m => m.Dip).Name("HoleDip");
            Map(m => m.TrueNorthAzimuth).Name("HoleTNAzimuth");
            Map(m => m.MineGridAzimuth).Name("HoleMineAzimuth");
            Map(m => m.MagneticAzimuth).Name("HoleMagAzimuth");
        }
    }
}
