using System;
using System.IO;
using System.Windows;
using IQLogger.DatabaseUpgrades;
using IQLogger.Dialog;
using IQLogger.Integration;
using IQLogger.Logger;
using IQLogger.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace IQLogger
{
    /// <summary>
    /// Starts logging and the integration journal, opens and migrates the database, then shows the
    /// main window; on exit the tool, the journal writer and the database are disposed.
    /// </summary>
    public partial class App : Application
    {
        public IServiceProvider ServiceProvider { get; private set; }

        private FileIntegrationTransactionWriter integrationWriter;
        private LoggerDatabase database;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LoggingUtil.LogInfo("IQ-Logger starting");

            // An index that has never been written to is new, so the journal must start from the
            // whole database.
            var indexFile = FileIntegrationIndexWriter.CreateIndexFile();
            var newIndex = new FileInfo(indexFile).Length == 0;
            var sessionFile = FileIntegrationTransactionWriter.CreateSessionFile();
            new FileIntegrationIndexWriter(indexFile).AppendSessionFile(sessionFile);
            integrationWriter = new FileIntegrationTransactionWriter(sessionFile);

            ServiceProvider = new ServiceCollection()
                .AddSingleton<IDialogService, DialogService>()
                .AddSingleton<IIntegrationWriter>(integrationWriter)
                .BuildServiceProvider();

            database = new LoggerDatabase(null, ServiceProvider);
            DatabaseMigration.Migrate(database, database.GetDbVersion(), DatabaseVersion.Current);

            if (newIndex)
            {
                new FileIntegrationDumper(integrationWriter, database).Start();
            }

            MainWindow = new MainWindow(database, (IDialogService)ServiceProvider.GetService(typeof(IDialogService)));
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            (MainWindow as MainWindow)?.DisconnectTool();
            integrationWriter?.Dispose();
            database?.Dispose();
            LoggingUtil.LogInfo("IQ-Logger closed");
            base.OnExit(e);
        }
    }
}
