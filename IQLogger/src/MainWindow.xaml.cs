/*
 * Runs the main window's commands: a device search off the UI thread, connecting a tool built from
 * the settings and wiring its events to the status texts, disconnecting it, exporting the selected
 * project or drillhole to CSV, and opening the bulk edit, sync, firmware and support windows as
 * modal dialogs. The window passes the database and dialog service it was given on to
 * LoggingScreen and to the windows it opens. After a dialog that can change data, it reloads the
 * logging screen. At most one tool is held in ConnectedMouse, because connecting again first
 * disconnects the old one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IQLogger.Dialog;
using IQLogger.Export;
using IQLogger.Hardware;
using IQLogger.Hardware.Prototype;
using IQLogger.Hardware.V1;
using IQLogger.Logger;
using IQLogger.Properties;
using IQLogger.UserInterface;
using IQLogger.Utilities;

namespace IQLogger
{
    /// <summary>
    /// Hosts the logging screen, finds and connects the logging tool and opens the other windows.
    /// Tool events arrive on the reader thread and are passed on to the UI thread.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly LoggerDatabase database;
        private readonly IDialogService dialogService;

        /// <summary>
        /// Null while no tool is connected; the firmware window is given whatever it holds, null
        /// included.
        /// </summary>
        public Mouse ConnectedMouse { get; private set; }

        public MainWindow(LoggerDatabase database, IDialogService dialogService)
        {
            this.database = database;
            this.dialogService = dialogService;
            InitializeComponent();
            // LoggingScreen exists only after InitializeComponent has built the XAML, so it can be
            // initialised no earlier.
            LoggingScreen.Initialise(database, dialogService);
        }

        private async void FindDevices_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the search ends, whether it succeeds or throws, so a
            // second search cannot start while one runs.
            FindDevicesButton.IsEnabled = false;
            ConnectionStatusText.Text = "Searching for devices...";
            try
            {
                // Discovery runs on a pool thread so the window stays responsive; the await
                // resumes on the UI thread before the combo box is touched.
                var devices = await Task.Run(() => BluetoothDeviceFactory.DiscoverDevices());
                DeviceCombo.ItemsSource = devices;
                // A device reported as an IQ-Logger is preferred, otherwise the first device; with
                // no devices the selection is null.
                DeviceCombo.SelectedItem = devices.FirstOrDefault(x => x.IsIqLogger == BluetoothDevice.IsIQLogger.YES) ?? devices.FirstOrDefault();
                ConnectionStatusText.Text = $"{devices.Length} device(s) found";
            }
            catch (Exception exception)
            {
                // Any failure is logged and reported, and the combo box keeps its earlier list.
                LoggingUtil.LogException(exception);
                ConnectionStatusText.Text = "Disconnected";
                dialogService.Show("Unable to search for devices: " + exception.Message, "Find devices", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                FindDevicesButton.IsEnabled = true;
            }
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is selected before a search has filled the list.
            if (!(DeviceCombo.SelectedItem is BluetoothDevice device))
            {
                dialogService.Show("Please find and choose a device to connect to.", "Connect", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The previous tool is detached and disposed before a new port is opened, so the
            // logging screen never listens to two tools.
            DisconnectTool();

            var port = BluetoothDeviceFactory.create(device);
            var readTimeout = Settings.Default.ReadTimeout;
            // The setting's text is compared with the enum name, so any value other than
            // Prototype, a misspelt one included, gives a V1Mouse.
            ConnectedMouse = Settings.Default.MouseVersion == MouseVersion.Prototype.ToString()
                ? new PrototypeMouse(device, readTimeout, port)
                : new V1Mouse(device, readTimeout, port);

            // BeginInvoke queues each update without making the tool's thread wait for the UI
            // thread.
            ConnectedMouse.ConnectionStatus += (status, info) => Dispatcher.BeginInvoke(new Action(() => ShowConnectionStatus(status, info)));
            ConnectedMouse.Connected += connected => Dispatcher.BeginInvoke(new Action(() => ShowConnectionStatus($"Connected to {connected}", null)));
            ConnectedMouse.Disconnected += disconnected => Dispatcher.BeginInvoke(new Action(() => ShowConnectionStatus("Disconnected", null)));
            // A null percentage shows as Battery unknown; 80 shows as Battery 80%.
            ConnectedMouse.BatteryStatusReading += percentage => Dispatcher.BeginInvoke(new Action(() =>
                BatteryText.Text = percentage.HasValue ? $"Battery {percentage}%" : "Battery unknown"));
            ConnectedMouse.MessageBox += (messageId, text) => Dispatcher.BeginInvoke(new Action(() =>
                dialogService.Show(text, "IQ-Logger", MessageBoxButton.OK, MessageBoxImage.Warning)));
            // The logging screen takes the tool only once every handler above is wired.
            LoggingScreen.AttachMouse(ConnectedMouse);
        }

        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            DisconnectTool();
        }

        /// <summary>
        /// Also called from App on exit; with no tool connected it does nothing, so calling it
        /// twice is harmless.
        /// </summary>
        public void DisconnectTool()
        {
            if (ConnectedMouse == null)
            {
                return;
            }

            // The logging screen lets go of the tool before it is disposed.
            LoggingScreen.AttachMouse(null);
            ConnectedMouse.Dispose();
            ConnectedMouse = null;
            // ConnectedMouse is already null here, so this call also clears the firmware text.
            ShowConnectionStatus("Disconnected", null);
        }

        /// <summary>
        /// A null status keeps the current status text, while info always replaces the info text,
        /// null clearing it. The firmware text is read afresh from the connected tool on each call.
        /// </summary>
        private void ShowConnectionStatus(string status, string info)
        {
            if (status != null)
            {
                ConnectionStatusText.Text = status;
            }
            ConnectionInfoText.Text = info ?? string.Empty;
            FirmwareText.Text = ConnectedMouse?.FirmwareVersion != null ? "Firmware " + ConnectedMouse.FirmwareVersion : string.Empty;
        }

        private void ExportProject_Click(object sender, RoutedEventArgs e)
        {
            var project = LoggingScreen.SelectedProject;
            if (project == null)
            {
                dialogService.Show("Please select a project to export.", "Export", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The file is named after the project, so a project called Copper Hill gives Copper
            // Hill.csv.
            CsvExport.ProjectToExport(database, project, project.Name + ".csv");
        }

        private void ExportDrillhole_Click(object sender, RoutedEventArgs e)
        {
            var drillhole = LoggingScreen.SelectedDrillhole;
            if (drillhole == null)
            {
                dialogService.Show("Please select a drillhole to export.", "Export", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            CsvExport.DrillholeToExport(database, drillhole, drillhole.Name + ".csv");
        }

        private void BulkEdit_Click(object sender, RoutedEventArgs e)
        {
            var project = LoggingScreen.SelectedProject;
            // Only readings ticked on the logging screen are edited; both a project and at least
            // one ticked reading are required.
            var records = LoggingScreen.LoggerRecords.Where(x => x.IsSelected).ToList();
            if (project == null || records.Count == 0)
            {
                dialogService.Show("Please select the readings to edit.", "Bulk Edit", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Every CoreAlignment value mapped to its display name, for the bulk edit window's
            // choices.
            var coreAlignments = Enum.GetValues(typeof(CoreAlignment)).Cast<CoreAlignment>().ToDictionary(x => x, x => x.GetDisplayName());
            var window = new LoggingBulkEdit(database, records,
                project.StructuralModeList1, project.DisplayTitle1,
                project.StructuralModeList2, project.DisplayTitle2,
                LoggingScreen.SelectableStructures, project.PulledStructureList, coreAlignments) { Owner = this };
            // ShowDialog blocks until the window closes, so the reload below sees whatever the
            // bulk edit saved.
            window.ShowDialog();
            LoggingScreen.Reload();
        }

        private void Sync_Click(object sender, RoutedEventArgs e)
        {
            new SyncWindow(database, dialogService) { Owner = this }.ShowDialog();
            // Reloads after the modal sync window closes, so projects and readings it changed
            // appear on the logging screen.
            LoggingScreen.Reload();
        }

        private void FirmwareUpload_Click(object sender, RoutedEventArgs e)
        {
            new BootLoaderWindow(ConnectedMouse) { Owner = this }.ShowDialog();
        }

        private void SupportEnquiry_Click(object sender, RoutedEventArgs e)
        {
            new SupportEnquiryWindow { Owner = this }.ShowDialog();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
