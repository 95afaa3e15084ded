/*
 * Lets the user choose whether a support report includes the database, the log files or both. It
 * then zips those files under a timestamped name and opens a follow-up window with instructions.
 * The database is zipped through a temporary copy named export.db beside it, which is removed
 * after zipping. The window binds to itself, and it closes before the modal follow-up opens.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

using IQLogger.Logger;
using IQLogger.Utilities;

namespace IQLogger.UserInterface
{
    public partial class SupportEnquiryWindow : Window
    {
        private const string DATABASE_NAME_TO_COPY = "export.db";

        public SupportEnquiryAttach EnquiryAttach { get; set; }

        public SupportEnquiryWindow()
        {
            // Set before InitializeComponent and DataContext, so the bound choice starts on Both.
            EnquiryAttach = SupportEnquiryAttach.Both;

            InitializeComponent();

            DataContext = this;
        }

        private void CancelSyncButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            var zipFileName = GetZipFileName();
            var message = "Please attach " + zipFileName + " located on your Desktop and send it to:";

            // Any other value of EnquiryAttach zips nothing but still closes the window and shows
            // the message.
            switch (EnquiryAttach)
            {
                case SupportEnquiryAttach.Database:
                    ZipDatabase(zipFileName);
                    break;
                case SupportEnquiryAttach.LogFile:
                    ZipLogFile(zipFileName);
                    break;
                case SupportEnquiryAttach.Both:
                    ZipBoth(zipFileName);
                    break;
            }

            Close();

            var window = new SupportEnquiryWindowCont(message);
            window.ShowDialog(); // open in a modal window
        }

        private static void ZipDatabase(string zipFileName)
        {
            // If zipping throws, the copy is not removed; the next CopyDatabase deletes it first.
            var databasePath = CopyDatabase();
            ZipUtil.Zip(zipFileName, databasePath);
            RemoveCopyDatabase(databasePath);
        }

        private static void ZipLogFile(string zipFileName)
        {
            ZipUtil.Zip(zipFileName, GetLogFilePaths());
        }

        private static void ZipBoth(string zipFileName)
        {
            var databasePath = CopyDatabase();

            // The database copy is listed first, followed by each log file.
            var files = new List<string> { databasePath };
            files.AddRange(GetLogFilePaths());

            ZipUtil.Zip(zipFileName, files.ToArray());
            RemoveCopyDatabase(databasePath);
        }

        private static string GetZipFileName()
        {
            // The date part uses the day without a leading zero, the current culture's abbreviated
            // month name and a four-digit year.
            var currentTime = DateTime.Now;
            // Uses the 24-hour "HH" format, so 09:15:30 and 21:15:30 give "091530" and "211530".
            return "LormeNia-LOGGER-BugReport-" + currentTime.ToString("dMMMyyyy") + "-" + currentTime.ToString("HHmmss") + ".zip";
        }

        private static string GetDatabaseFilePath()
        {
            return LoggerDatabase.FilePath;
        }

        private static string CopyDatabase()
        {
            var databasePath = GetDatabaseFilePath();
            var databasePathCopy = Path.Combine(Path.GetDirectoryName(databasePath),  DATABASE_NAME_TO_COPY);

            // File.Copy without the overwrite flag throws when the target exists, so any old copy
            // is deleted first.
            if (File.Exists(databasePathCopy))
            {
                RemoveCopyDatabase(databasePathCopy);
            }

            File.Copy(databasePath, databasePathCopy);
            return databasePathCopy;
        }

        private static void RemoveCopyDatabase(string databasePath)
        {
            File.Delete(databasePath);
        }

        private static string[] GetLogFilePaths()
        {
            // Only the top level of AppPath.AppData is searched, for names starting with logfile.
            // If none match, an empty array is passed on.
            return Directory.GetFiles(AppPath.AppData, "logfile*");
        }
    }
}
