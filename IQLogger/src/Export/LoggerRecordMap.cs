/*
 * Flattens each LoggerRecord into one CSV row, with columns from its drillhole (and, through
 * DrillholeMap, its project), its configuration and its orientation feature, next to its own
 * fields.
 */
using CsvHelper.Configuration;

namespace IQLogger.Export
{
    using IQLogger.Logger;
    using System;
    using System.Windows.Media.Media3D;

    /// <summary>
    /// Defines the <see cref="LoggerRecordMap" />
    /// </summary>
    public sealed class LoggerRecordMap : ClassMap<IQLogger.Logger.LoggerRecord>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerRecordMap"/> class.
        /// </summary>
        public LoggerRecordMap()
        {
            References<DrillholeMap>(m => m.Drillhole);
            // The stored RowNumber is written under the header ReadingID.
            Map(m => m.RowNumber).Name("ReadingID");
            Map(m => m.DateTime).Name("DateTime");
            References<ConfigurationMap>(m => m.Config);
            Map(m => m.CustomList1Item).Name("CustomList1");
            Map(m => m.CustomList2Item).Name("CustomList2");
            // Depth, angles and both quaternions come from OrientationFeatureMap.
            References<OrientationFeatureMap>(m => m.OrientationFeature);
            Map(m => m.Notes).Name("Notes");
        }
    }
}
