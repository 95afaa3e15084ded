using CsvHelper.Configuration;

namespace IQLogger.Export
{
    using IQLogger.Logger;

    /// <summary>
    /// Defines the <see cref="ProjectMap" />
    /// </summary>
    public sealed class ProjectMap : CsvHelper.Configuration.ClassMap<IQLogger.Logger.Project>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectMap"/> class.
        /// </summary>
        public ProjectMap()
        {
            // Project columns are prefixed where their names would otherwise clash with hole or
            // reading columns.
            Map(m => m.Name).Name("ProjectName");
            Map(m => m.Unit).Name("Unit");
            Map(m => m.MineGridOffset).Name("MineGridOffset");
            Map(m => m.MagneticDeclinationOffset).Name("MagneticDeclinationOffset");
        }
    }
}
