using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IQLogger.Dialog;
using IQLogger.HubIntegration;
using IQLogger.Logger;
using IQLogger.UserInterface.ViewModels;

namespace IQLogger.UserInterface {
    /// Interaction logic for LoggingBulkEdit.xaml
    public partial class LoggingBulkEdit : Window {
        public LoggingBulkEdit(LoggerDatabase database, IList<LoggerRecord> loggerRecords,
            IEnumerable<string> customItemsList1, string heading1,
            IEnumerable<string> customItemsList2, string heading2,
            IEnumerable<string> selectableStructures, IEnumerable<RemoteStructure> pulledStructures, IDictionary<CoreAlignment, string> coreAlignments) {
            InitializeComponent();
            var dialogService = (IDialogService) ((App) Application.Current).ServiceProvider.GetService(typeof(IDialogService));
            DataContext = new LoggingBulkEditViewModel(dialogService, database, loggerRecords,
                customItemsList1, heading1, customItemsList2, heading2, selectableStructures, pulledStructures, coreAlignments);
        }
    }


}
