/*
 * Sets up log4net once, with a size-rolled file appender on this assembly's repository, and
 * exposes one static method per level that writes through a single logger.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace IQLogger.Utilities
{
    /// <summary>
    /// log4net, written to logfile.log under AppPath.AppData; rolled files keep the logfile prefix,
    /// so the support enquiry picks them all up.
    /// </summary>
    public static class LoggingUtil
    {
        /// <summary>
        /// Configure runs when the class is first used, so the first log call creates the log file.
        /// </summary>
        private static readonly ILog Log = Configure();

        private static ILog Configure()
        {
            var layout = new PatternLayout("%date [%thread] %-5level %message%newline");
            layout.ActivateOptions();
            // The file rolls at 5 MB into numbered backups, keeping at most five, and
            // StaticLogFileName keeps the active file named logfile.log.
            var appender = new RollingFileAppender
            {
                File = Path.Combine(AppPath.AppData, "logfile.log"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = 5,
                MaximumFileSize = "5MB",
                StaticLogFileName = true,
                Layout = layout
            };
            appender.ActivateOptions();
            // Configuring the repository of this assembly makes the appender apply to loggers from
            // it, including the one returned below.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LoggingUtil).Assembly), appender);
            return LogManager.GetLogger(typeof(LoggingUtil));
        }

        public static void LogInfo(string message)
        {
            Log.Info(message);
        }

        public static void LogDebug(string message)
        {
            Log.Debug(message);
        }

        public static void LogError(string message)
        {
            Log.Error(message);
        }

        public static void LogException(Exception exception)
        {
            Log.Error(exception.Message, exception);
        }
    }
}
