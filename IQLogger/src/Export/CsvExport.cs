/*
 * Exports a project's or a single drillhole's readings to a CSV file the user picks. Each export
 * gathers LoggerRecords from the database and stops with a message box if there is nothing to
 * write or a depth is negative. It then shows a save dialog and checks that no other program holds
 * the chosen file. Finally it writes one row per reading, using the registered class maps to
 * flatten each record's project, drillhole, configuration and orientation into columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using IQLogger.Dialog;
using IQLogger.Logger;
using CsvHelper;
using Microsoft.Win32;

namespace IQLogger.Export
{
    public class CsvExport
    {
        public static void ProjectToExport(LoggerDatabase database, Project project, string fileName)
        {
            // Drillholes are matched to the project by Id.
            var drillholeList = database.Drillholes.Find(x => x.Project.Id.Equals(project.Id)).ToList();

            if (drillholeList.Count <= 0)
            {
                MessageBox.Show("The Project does not contain any Drillholes.", "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var readings = new List<LoggerRecord>();

            // Readings are collected drillhole by drillhole, so rows come out grouped by drillhole
            // in the order the query returns them.
            foreach (var readingList in drillholeList.Select(drillhole => database.LoggerRecords.Find(x => x.Drillhole.Id.Equals(drillhole.Id)).ToList()))
                readings.AddRange(readingList);

            if (readings.Count <= 0)
            {
                MessageBox.Show("The Drillholes in this Project do not contain any readings.", "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The first negative depth aborts the whole export; no file dialog is shown.
            foreach (var record in readings)
                if (record.OrientationFeature.Depth < 0)
                {
                    MessageBox.Show(string.Format("A record with a negative depth value has been found, please amend this value in Drillhole {0}", record.Drillhole));
                    return;
                }

            // The suggested name comes from the caller; ".csv" is added when the user types a name
            // without an extension.
            var dlg = new SaveFileDialog { FileName = fileName, DefaultExt = ".csv", Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*" };

// Show save file dialog box
            var result = dlg.ShowDialog();

// Process save file dialog box results
            if (result == false)
            {
// The user cancelled
                return;
            }

            // This open with no sharing is a probe: if another program holds the file, the
            // IOException ends the export with a message, before CreateText would replace its
            // contents.
            Stream stream = null;
            try
            {
                if (File.Exists(dlg.FileName))
                    stream = System.IO.File.Open(dlg.FileName, FileMode.Open, FileAccess.Write, FileShare.None);
            }
            catch (IOException)
            {
                MessageBox.Show("The file is open in another program, please close it and try again.", "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            finally
            {
                // The probe stream is closed at once so that CreateText below can open the file.
                if (stream != null) stream.Close();
            }

            // CreateText replaces any existing contents of the chosen file.
            using (var textWriter = File.CreateText(dlg.FileName))
            using (var csvWriter = new CsvWriter(textWriter))
            {
                // All three maps are registered because LoggerRecordMap references DrillholeMap,
                // which in turn references ProjectMap.
                csvWriter.Configuration.RegisterClassMap<ProjectMap>();
                csvWriter.Configuration.RegisterClassMap<DrillholeMap>();
                csvWriter.Configuration.RegisterClassMap<LoggerRecordMap>();
                // CsvHelper writes a header row from the map column names, then one row per
                // reading.
                csvWriter.WriteRecords(readings);
            }
            MessageBox.Show("Successfully exported a Project to " + dlg.FileName, "Export", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Works like ProjectToExport, but for a single drillhole, so only the empty-readings check
        /// applies.
        /// </summary>
        public static void DrillholeToExport(LoggerDatabase database, Drillhole drillhole, string fileName)
        {
            // Readings are matched to the drillhole by Id.
            var readings = database.LoggerRecords.Find(x => x.Drillhole.Id.Equals(drillhole.Id)).ToList();


            if (readings.Count <= 0)
            {
                MessageBox.Show("The Drillhole does not contain any readings.", "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            foreach (var record in readings)
                if (record.OrientationFeature.Depth < 0)
                {
                    MessageBox.Show(string.Format("A record with a negative depth value has been found, please amend this value in Drillhole {0}", record.Drillhole));
                    return;
                }

            var dlg = new SaveFileDialog { FileName = fileName, DefaultExt = ".csv", Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*" };

            // Show save file dialog box
            var result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == false)
            {
                // The user cancelled
                return;
            }

            // Same lock probe as the project export: a held file ends the export with a message.
            Stream stream = null;
            try
            {
                if (File.Exists(dlg.FileName))
                    stream = System.IO.File.Open(dlg.FileName, FileMode.Open, FileAccess.Write, FileShare.None);
            }
            catch (IOException)
            {
                MessageBox.Show("The file is open in another program, please close it and try again.", "Export", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            finally
            {
                if (stream != null) stream.Close();
            }

            // The same three maps are registered so that the drillhole and project columns still
            // appear in every row.
            using (var textWriter = File.CreateText(dlg.FileName))
            using (var csvWriter = new CsvWriter(textWriter))
            {
                csvWriter.Configuration.RegisterClassMap<ProjectMap>();
                csvWriter.Configuration.RegisterClassMap<DrillholeMap>();
                csvWriter.Configuration.RegisterClassMap<LoggerRecordMap>();
                csvWriter.WriteRecords(readings);
            }
            MessageBox.Show("Successfully exported a Drillhole to " + dlg.FileName, "Export", MessageBoxButton.OK, MessageBoxImage.Information);
        }

    }
}
