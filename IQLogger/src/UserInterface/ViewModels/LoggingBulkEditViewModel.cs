/*
 * Backs the bulk edit window: its lists feed the choices, and the Selected properties, Name and
 * Notes hold what the user picked. SaveCommand writes those picks to every record passed in. A
 * blank or whitespace choice, or no core alignment, leaves that field untouched on each record.
 * After the changes, each record's orientation is recalculated from its Config and written to the
 * database one by one; then a count is shown and the window is closed. Both commands take the
 * window as their parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IQLogger.Dialog;
using IQLogger.HubIntegration;
using IQLogger.Logger;

namespace IQLogger.UserInterface.ViewModels
{
    /// <summary>
    /// Applies what the user picks to every reading handed in; whatever is left blank stays as it
    /// was. Each reading is recalculated with its changed Config and stored.
    /// </summary>
    public class LoggingBulkEditViewModel
    {
        private readonly IDialogService dialogService;
        private readonly LoggerDatabase database;
        private readonly IList<LoggerRecord> loggerRecords;
        private readonly IList<RemoteStructure> pulledStructures;

        public LoggingBulkEditViewModel(IDialogService dialogService, LoggerDatabase database, IList<LoggerRecord> loggerRecords,
            IEnumerable<string> customItemsList1, string heading1,
            IEnumerable<string> customItemsList2, string heading2,
            IEnumerable<string> selectableStructures, IEnumerable<RemoteStructure> pulledStructures, IDictionary<CoreAlignment, string> coreAlignments)
        {
            this.dialogService = dialogService;
            this.database = database;
            this.loggerRecords = loggerRecords;
            // Null inputs become empty lists, so the bound lists and SetStructure never see null.
            // CoreAlignments is kept as given and may be null.
            this.pulledStructures = pulledStructures?.ToList() ?? new List<RemoteStructure>();
            CustomItemsList1 = customItemsList1?.ToList() ?? new List<string>();
            Heading1 = heading1 ?? "Custom List 1";
            CustomItemsList2 = customItemsList2?.ToList() ?? new List<string>();
            Heading2 = heading2 ?? "Custom List 2";
            Structures = selectableStructures?.ToList() ?? new List<string>();
            CoreAlignments = coreAlignments;
            SaveCommand = new RelayCommand(Save);
            CancelCommand = new RelayCommand(window => ((Window)window).Close());
        }

        public IList<string> Structures { get; }
        public IDictionary<CoreAlignment, string> CoreAlignments { get; }
        public IList<string> CustomItemsList1 { get; }
        public string Heading1 { get; }
        public IList<string> CustomItemsList2 { get; }
        public string Heading2 { get; }

        public string SelectedStructure { get; set; }
        /// <summary>
        /// Nullable so that no choice can be told apart from any CoreAlignment value.
        /// </summary>
        public CoreAlignment? SelectedCoreAlignment { get; set; }
        public string SelectedCustomItem1 { get; set; }
        public string SelectedCustomItem2 { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        private void Save(object window)
        {
            foreach (var record in loggerRecords)
            {
                // Because blank counts as no choice, these fields can be changed but never cleared
                // through this window.
                if (!string.IsNullOrWhiteSpace(SelectedStructure))
                {
                    record.Config.SetStructure(SelectedStructure, pulledStructures);
                }
                if (SelectedCoreAlignment.HasValue)
                {
                    record.Config.CoreAlignment = SelectedCoreAlignment.Value;
                }
                if (!string.IsNullOrWhiteSpace(SelectedCustomItem1))
                {
                    record.CustomList1Item = SelectedCustomItem1;
                }
                if (!string.IsNullOrWhiteSpace(SelectedCustomItem2))
                {
                    record.CustomList2Item = SelectedCustomItem2;
                }
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    record.Config.LoggerName = Name;
                }
                if (!string.IsNullOrWhiteSpace(Notes))
                {
                    record.Notes = Notes;
                }

                // Runs for every record, even one with nothing changed, so its feature matches its
                // Config before it is stored.
                record.OrientationFeature.Calculate(record.Config);
                // Each record is written on its own; if one write throws, those before it stay
                // saved and the message is not shown.
                database.UpdateLoggerRecord(record);
            }

            // The count is of all records passed in, including any that no choice changed.
            dialogService.Show($"{loggerRecords.Count} reading(s) updated.", "Bulk Edit", MessageBoxButton.OK, MessageBoxImage.Information);
            ((Window)window).Close();
        }
    }
}
