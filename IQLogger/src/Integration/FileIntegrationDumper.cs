/*
 * Replays the whole local database into an integration writer as Create transactions: first every
 * project, then every drillhole, then every logger record, so in the output all projects precede
 * all drillholes, which precede all logger records. Start does the whole dump synchronously on the
 * calling thread. A null database or a null collection is skipped rather than raising.
 */
using IQLogger.Logger;

namespace IQLogger.Integration
{
    public class FileIntegrationDumper
    {
        private readonly IIntegrationWriter IntegrationWriter;
        private readonly ILoggerDatabase Database;

        public FileIntegrationDumper(IIntegrationWriter fileIntegrationWriter, ILoggerDatabase database)
        {
            IntegrationWriter = fileIntegrationWriter;
            Database = database;
        }

        public void Start()
        {
            DumpAllRecords();
        }

        private void DumpAllRecords()
        {
            if (Database != null)
            {
                DumpProjects(Database);
                DumpDrillholes(Database);
                DumpLoggerRecords(Database);
            }
        }

        private void DumpLoggerRecords(ILoggerDatabase database)
        {
            // The null-conditional lets a missing collection yield null, which the check below
            // turns into writing nothing.
            var loggerRecords = database.LoggerRecords?.FindAll();
            if (loggerRecords != null)
            {
                foreach (var loggerRecord in loggerRecords) 
                {
                    IntegrationWriter.CreateLoggerRecord(loggerRecord);
                }
            }
        }

        private void DumpDrillholes(ILoggerDatabase database)
        {
            var drillholes = database.Drillholes?.FindAll();
            if (drillholes != null)
            {
                foreach (var drillhole in drillholes)
                {
                    IntegrationWriter.CreateDrillholeRecord(drillhole);
                }
            }
        }

        private void DumpProjects(ILoggerDatabase database)
        {
            var projects = database.Projects?.FindAll();
            if (projects != null)
            {
                foreach (var project in projects)
                {
                    IntegrationWriter.CreateProjectRecord(project);
                }
            }
        }
    }
}
