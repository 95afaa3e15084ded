using IQLogger.Logger;
using Microsoft.Win32;
using IQLogger.Utilities;
using IQLogger.EventHub;
using CsvHelper;

namespace IQLogger.Integration
{
    /// <summary>
    /// Defines the <see cref="IIntegrationWriter" />
    /// </summary>
    public interface IIntegrationWriter
    {
        /// <summary>
        /// The CreateProjectRecord
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        void CreateProjectRecord(Project project);

        /// <summary>
        /// The CreateDrillholeRecord
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        void CreateDrillholeRecord(Drillhole drillhole);

        /// <summary>
        /// The CreateLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        void CreateLoggerRecord(LoggerRecord loggerRecord);

        /// <summary>
        /// The UpdateProjectRecord
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        void UpdateProjectRecord(Project project);

        /// <summary>
        /// The UpdateDrillholeRecord
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        void UpdateDrillholeRecord(Drillhole drillhole);

        /// <summary>
        /// The UpdateLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        void UpdateLoggerRecord(LoggerRecord loggerRecord);

        /// <summary>
        /// The DeleteProjectRecord
        /// </summary>
        /// <param name="project">The project<see cref="Project"/></param>
        void DeleteProjectRecord(Project project);

        /// <summary>
        /// The DeleteDrillholeRecord
        /// </summary>
        /// <param name="drillhole">The drillhole<see cref="Drillhole"/></param>
        void DeleteDrillholeRecord(Drillhole drillhole);

        /// <summary>
        /// The DeleteLoggerRecord
        /// </summary>
        /// <param name="loggerRecord">The loggerRecord<see cref="LoggerRecord"/></param>
        void DeleteLoggerRecord(LoggerRecord loggerRecord);

      

        /// <summary>
        /// The Dispose
        /// </summary>
        void Dispose();
    }
}
