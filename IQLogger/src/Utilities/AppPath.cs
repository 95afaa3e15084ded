using System;
using System.IO;

namespace IQLogger.Utilities
{
    /// <summary>
    /// Where the program keeps its database, logs and integration journal.
    /// </summary>
    public static class AppPath
    {
        public static readonly string AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExampleVendor", "IQ-LOGGER");

        public static readonly string IntegrationPath = Path.Combine(AppData, "Integration");
    }
}
