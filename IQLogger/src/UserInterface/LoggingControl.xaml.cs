/*
 * Selection cascades through the property setters. Setting SelectedProject reloads Drillholes from
 * the database and clears SelectedDrillhole; that setter reloads LoggerRecords, picks
 * SelectableStructures, rebuilds StructureFilters and keeps or resets SelectedStructure.
 * Initialise has to run first, because the setters and handlers use the database and dialog
 * service it stores; it also subscribes to new-project events and does the first Reload. Tool
 * events come in through AttachMouse and are marshalled to the dispatcher, where OnReadingTaken
 * stores each reading. Edits rewrite the project or drillhole copies held by stored records, then
 * Reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IQLogger.Dialog;
using IQLogger.EventHub;
using IQLogger.Hardware;
using IQLogger.Hardware.V1;
using IQLogger.HubIntegration;
using IQLogger.Logger;
using IQLogger.UserInterface.StereographicProjection;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// The logging screen: choose a project, drillhole and structure, keep projects and drillholes,
    /// and turn each reading the tool takes into a stored LoggerRecord shown in the grid, on the
    /// stereonet and, for the live orientation, on the 3D view of the tool.
    /// </summary>
    public partial class LoggingControl : UserControl, INotifyPropertyChanged, IEventHubSubscriber
    {
        private LoggerDatabase database;
        private IDialogService dialogService;
        private Mouse mouse;
        /// <summary>
        /// Last battery percentage the tool reported; it is null until the first report, and
        /// readings taken before then store 0.
        /// </summary>
        private int? lastBatteryStatus;
        /// <summary>
        /// Created once in Initialise and attached to StereonetHost only while a drillhole is
        /// selected.
        /// </summary>
        private StereonetCanvas stereonetCanvas;
        private Project selectedProject;
        private Drillhole selectedDrillhole;
        private string selectedStructure;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<Project> Projects { get; } = new ObservableCollection<Project>();
        public ObservableCollection<Drillhole> Drillholes { get; } = new ObservableCollection<Drillhole>();
        public ObservableCollection<LoggerRecord> LoggerRecords { get; } = new ObservableCollection<LoggerRecord>();

        /// <summary>
        /// One filter per selectable structure; unchecking one hides its readings on the stereonet.
        /// </summary>
        public ObservableCollection<StructureFilter> StructureFilters { get; } = new ObservableCollection<StructureFilter>();
        /// <summary>
        /// The same collection as StructureFilters, exposed as a list.
        /// </summary>
        public IList<StructureFilter> AvailableStructures => StructureFilters;
        /// <summary>
        /// Null when no project is selected.
        /// </summary>
        public string[] HubStructuralFeatures => SelectedProject?.HubStructures;

        /// <summary>
        /// The project's hub structures when it has them, else the drillhole's own structures.
        /// </summary>
        public IList<string> SelectableStructures { get; private set; } = new List<string>();

        /// <summary>
        /// Copied onto each new reading as it is taken.
        /// </summary>
        public string CustomList1Item { get; set; }
        public string CustomList2Item { get; set; }

        public LoggingControl()
        {
            InitializeComponent();
            // The control is its own binding source, so the XAML binds directly to these
            // properties.
            DataContext = this;
        }

        public Project SelectedProject
        {
            get => selectedProject;
            set
            {
                selectedProject = value;
                OnPropertyChanged();
                // Keeps the tool's unit in step with the project; AttachMouse does the same for a
                // tool attached later.
                if (mouse != null && value != null)
                {
                    mouse.Unit = value.Unit.ToString();
                }
                Drillholes.Clear();
                if (value != null)
                {
                    // Needs the database from Initialise; drillholes are listed by name.
                    foreach (var drillhole in database.Drillholes.Find(x => x.Project.Id == value.Id).OrderBy(x => x.Name))
                    {
                        Drillholes.Add(drillhole);
                    }
                }
                // Always clears the drillhole, which in turn empties the readings and resets the
                // structure lists until a drillhole is chosen.
                SelectedDrillhole = null;
            }
        }

        public Drillhole SelectedDrillhole
        {
            get => selectedDrillhole;
            set
            {
                selectedDrillhole = value;
                OnPropertyChanged();
                LoggerRecords.Clear();
                if (value != null)
                {
                    // Readings are shown in RowNumber order, the numbering OnReadingTaken gives
                    // them.
                    foreach (var record in database.LoggerRecords.Find(x => x.Drillhole.Id == value.Id).OrderBy(x => x.RowNumber))
                    {
                        LoggerRecords.Add(record);
                    }
                }

                // The null-lifted comparison is false when the project or its HubStructures is
                // null, so that case falls back too. For example, no hub structures and a
                // drillhole with ["Vein"] gives ["Vein"], and no drillhole gives an empty list.
                SelectableStructures = SelectedProject?.HubStructures?.Length > 0
                    ? SelectedProject.HubStructures.ToList()
                    : value?.Structures?.ToList() ?? new List<string>();
                // The setter is private and raises nothing itself, so the change is announced
                // here.
                OnPropertyChanged(nameof(SelectableStructures));
                StructureFilters.Clear();
                foreach (var structure in SelectableStructures)
                {
                    StructureFilters.Add(new StructureFilter(structure));
                }
                // A structure still offered stays chosen; otherwise the first one is taken, or
                // null when the list is empty.
                SelectedStructure = SelectableStructures.Contains(selectedStructure) ? selectedStructure : SelectableStructures.FirstOrDefault();

                // The stereonet draws the selected drillhole, so it is shown only while there is one.
                StereonetHost.Child = value != null ? stereonetCanvas : null;
            }
        }

        public string SelectedStructure
        {
            get => selectedStructure;
            set
            {
                selectedStructure = value;
                OnPropertyChanged();
            }
        }

        public void Initialise(LoggerDatabase database, IDialogService dialogService)
        {
            this.database = database;
            this.dialogService = dialogService;
            stereonetCanvas = new StereonetCanvas(this) { Background = Brushes.White, ClipToBounds = true };
            // The as cast gives null when the host window is not a MainWindow, and that null is
            // what the canvas receives.
            stereonetCanvas.MouseLeftButtonDown += (sender, e) => stereonetCanvas.LoggerRecordFromCanvas(Window.GetWindow(this) as MainWindow, e.GetPosition(stereonetCanvas));
            stereonetCanvas.MouseMove += (sender, e) => stereonetCanvas.LoggerRecordMouseHover(Window.GetWindow(this) as MainWindow, e.GetPosition(stereonetCanvas));
            stereonetCanvas.MouseLeave += (sender, e) => stereonetCanvas.LoggerCanvasMouseLeave();
            // New projects published through the event hub arrive in OnNotify.
            EventHub.EventHub.Instance.Subscribe(Events.EVENT_LOGGER_NEW_PROJECT, this);
            Reload();
        }

        /// <summary>
        /// Reads projects, drillholes and readings again, keeping the selection where it still
        /// exists.
        /// </summary>
        public void Reload()
        {
            // The Ids are read first because the setters below clear the selection, and the
            // refilled lists hold new objects, so the match is by Id.
            var projectId = SelectedProject?.Id;
            var drillholeId = SelectedDrillhole?.Id;
            Projects.Clear();
            foreach (var project in database.Projects.FindAll().OrderBy(x => x.Name))
            {
                Projects.Add(project);
            }
            SelectedProject = Projects.FirstOrDefault(x => x.Id == projectId);
            // Must follow the project, because setting SelectedProject refills Drillholes, which
            // this lookup searches.
            SelectedDrillhole = Drillholes.FirstOrDefault(x => x.Id == drillholeId);
        }

        /// <summary>
        /// A project the sync published; it may come off the UI thread.
        /// </summary>
        public void OnNotify(Events eventName, object message)
        {
            // Dispatcher.BeginInvoke moves the change onto the UI thread, where the bound
            // collection has to be changed. The event name is not checked, and a project already
            // listed by Id is not added again, so a repeated notice adds nothing.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (message is Project project && Projects.All(x => x.Id != project.Id))
                {
                    Projects.Add(project);
                }
            }));
        }

        /// <summary>
        /// Takes the tool's readings, live orientation and battery level; null detaches it.
        /// </summary>
        public void AttachMouse(Mouse newMouse)
        {
            mouse = newMouse;
            if (mouse == null)
            {
                return;
            }

            if (SelectedProject != null)
            {
                mouse.Unit = SelectedProject.Unit.ToString();
            }
            if (mouse is V1Mouse v1Mouse)
            {
                v1Mouse.MouseDisp = ToolDisplay;
            }
            // Battery readings only update the field, so this handler touches no UI and uses no
            // dispatcher.
            mouse.BatteryStatusReading += percentage => lastBatteryStatus = percentage;
            // The handlers capture newMouse rather than the field, so a reading stays tied to the
            // tool that raised it even if another tool is attached later.
            mouse.OrientationQuaternionReading += (current, previous) =>
                Dispatcher.BeginInvoke(new Action(() => ToolDisplay.OnOrientationQuaternion(newMouse, current)));
            // featureIndex and depth from the event are not used; the depth comes from the tool's
            // Depth property in OnReadingTaken.
            mouse.ReadingTaken += (featureIndex, depth, current, initial, questionable) =>
                Dispatcher.BeginInvoke(new Action(() => OnReadingTaken(newMouse, current, initial, questionable)));
        }

        /// <summary>
        /// The reading is taken at the tool's depth as the user set it; a lineation lies on the
        /// last plane logged in this drillhole.
        /// </summary>
        private void OnReadingTaken(Mouse readingMouse, Quaternion current, Quaternion initial, byte questionable)
        {
            // Without a full selection the reading is dropped after telling the user.
            if (SelectedProject == null || SelectedDrillhole == null || string.IsNullOrEmpty(SelectedStructure))
            {
                dialogService.Show("Please choose a project, a drillhole and a structure before taking a reading.", "Reading",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var config = new Config(this);
            // The last record whose structure type is unset or does not contain "Lineation" counts
            // as the plane; with none, all four plane arguments below are null.
            var previousPlane = LoggerRecords.LastOrDefault(x => x.Config.StructureType == null || !x.Config.StructureType.Contains("Lineation"));
            var feature = new OrientationFeature(config, readingMouse.Depth, current, initial, questionable,
                previousPlane?.OrientationFeature.AlphaAngle, previousPlane?.OrientationFeature.BetaAngle,
                previousPlane?.OrientationFeature.Dip, previousPlane?.OrientationFeature.PlaneID);

            // RowNumber is one more than the highest number so far, and 1 for an empty drillhole;
            // rows 1, 2 and 5 give 6, where a count would give 4. The time is local, written in a
            // fixed invariant format.
            var record = new LoggerRecord
            {
                Id = Guid.NewGuid().ToString(),
                Drillhole = SelectedDrillhole,
                DateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                RowNumber = LoggerRecords.Select(x => x.RowNumber).DefaultIfEmpty(0).Max() + 1,
                Config = config,
                OrientationFeature = feature,
                CustomList1Item = CustomList1Item,
                CustomList2Item = CustomList2Item,
                BatteryStatus = lastBatteryStatus ?? 0,
                Firmware = readingMouse.FirmwareVersion,
                serialNumber = readingMouse.BluetoothDevice?.Name,
                IsVisible = true
            };
            // The reading is stored and then shown; after that the drillhole's reading count is
            // set from the grid, the drillhole is marked UnSynced and it is saved.
            database.InsertLoggerRecord(record);
            LoggerRecords.Add(record);

            SelectedDrillhole.NumOfLoggerRecords = LoggerRecords.Count;
            SelectedDrillhole.SyncStatus = SyncStatusEnum.UnSynced;
            database.UpdateDrillhole(SelectedDrillhole);
        }

        private void StartLogging_Click(object sender, RoutedEventArgs e)
        {
            if (mouse == null || SelectedDrillhole == null)
            {
                dialogService.Show("Please connect the tool and choose a drillhole first.", "Logging", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            mouse.StartNewLoggingSession();
        }

        private void SetDepth_Click(object sender, RoutedEventArgs e)
        {
            if (mouse == null || SelectedProject == null)
            {
                dialogService.Show("Please connect the tool and choose a project first.", "Depth", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The depth is read in this machine's culture; text that is not a number changes
            // nothing on the tool.
            if (!double.TryParse(DepthBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var depth))
            {
                dialogService.Show("Depth must be a number.", "Depth", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The tool gets the project's unit before the depth itself.
            mouse.Unit = SelectedProject.Unit.ToString();
            mouse.Depth = depth;
        }

        private void NewProject_Click(object sender, RoutedEventArgs e)
        {
            var project = new Project { Created = CreatedAtEnum.Local, Status = StatusEnum.Active, SyncStatus = SyncStatusEnum.UnSynced };
            // ShowDialog returns bool?, so both false and null count as cancel and nothing is
            // stored. Every listed project is passed, since none of them is the new one.
            if (new ProjectWindow(project, Projects) { Owner = Window.GetWindow(this) }.ShowDialog() != true)
            {
                return;
            }
            database.InsertProject(project);
            Projects.Add(project);
            SelectedProject = project;
        }

        private void EditProject_Click(object sender, RoutedEventArgs e)
        {
            var project = SelectedProject;
            // The project itself is left out of the others so that keeping its own name passes
            // validation.
            if (project == null || new ProjectWindow(project, Projects.Where(x => x.Id != project.Id).ToList()) { Owner = Window.GetWindow(this) }.ShowDialog() != true)
            {
                return;
            }
            project.SyncStatus = SyncStatusEnum.UnSynced;
            database.UpdateProject(project);

            // Drillholes and readings hold their own copy of the project.
            foreach (var drillhole in database.Drillholes.Find(x => x.Project.Id == project.Id).ToList())
            {
                drillhole.Project = project;
                database.UpdateDrillhole(drillhole);
                foreach (var record in database.LoggerRecords.Find(x => x.Drillhole.Id == drillhole.Id).ToList())
                {
                    record.Drillhole = drillhole;
                    database.UpdateLoggerRecord(record);
                }
            }
            // Reload swaps in freshly read objects and keeps the selection by Id.
            Reload();
        }

        private void DeleteProject_Click(object sender, RoutedEventArgs e)
        {
            var project = SelectedProject;
            if (project == null || !Confirm($"Delete project {project.Name} with all its drillholes and readings?"))
            {
                return;
            }
            // Readings are deleted from the database first, then drillholes, then the project
            // itself; in memory, only the project list is changed.
            database.DeleteLoggerRecords(project);
            database.DeleteDrillholes(project);
            database.DeleteProject(project);
            Projects.Remove(project);
        }

        private void NewDrillhole_Click(object sender, RoutedEventArgs e)
        {
            var project = SelectedProject;
            if (project == null)
            {
                dialogService.Show("Please choose a project first.", "Drillhole", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // These are the defaults the dialog shows for a new drillhole: NQ with diameter 0 and
            // bottom-of-core alignment.
            var drillhole = new Drillhole
            {
                Project = project,
                CoreType = new CoreType(DrillholeType.NQ, 0),
                CoreAlignment = CoreAlignment.BottomOfCore,
                Created = CreatedAtEnum.Local,
                Status = StatusEnum.Active,
                SyncStatus = SyncStatusEnum.UnSynced
            };
            // No drillhole is passed as the selected one, since the new drillhole is not among
            // those listed; the project's structures are the choices offered.
            if (new DrillholeWindow(drillhole, Drillholes, null, project.Structures) { Owner = Window.GetWindow(this) }.ShowDialog() != true)
            {
                return;
            }
            database.InsertDrillhole(drillhole);
            // Counted before the new drillhole joins the list, hence the + 1: three listed
            // drillholes give 4.
            project.NumOfDrillholes = Drillholes.Count + 1;
            database.UpdateProject(project);
            Drillholes.Add(drillhole);
            SelectedDrillhole = drillhole;
        }

        private void EditDrillhole_Click(object sender, RoutedEventArgs e)
        {
            var drillhole = SelectedDrillhole;
            if (drillhole == null)
            {
                return;
            }
            // The old values are kept because the dialog writes the new ones into this same
            // object.
            var dip = drillhole.Dip;
            var azimuth = drillhole.TrueNorthAzimuth;
            if (new DrillholeWindow(drillhole, Drillholes, drillhole, SelectedProject.Structures) { Owner = Window.GetWindow(this) }.ShowDialog() != true)
            {
                return;
            }
            drillhole.SyncStatus = SyncStatusEnum.UnSynced;
            database.UpdateDrillhole(drillhole);

            // Readings hold their own copy of the drillhole; a new dip or azimuth changes their
            // angles.
            foreach (var record in database.LoggerRecords.Find(x => x.Drillhole.Id == drillhole.Id).ToList())
            {
                record.Drillhole = drillhole;
                // Angles are recalculated only when the dip or true-north azimuth actually
                // changed; any other edit just refreshes the copy.
                if (dip != drillhole.Dip || azimuth != drillhole.TrueNorthAzimuth)
                {
                    record.Recalculate(drillhole.Dip, drillhole.TrueNorthAzimuth);
                }
                database.UpdateLoggerRecord(record);
            }
            Reload();
        }

        private void DeleteDrillhole_Click(object sender, RoutedEventArgs e)
        {
            var drillhole = SelectedDrillhole;
            if (drillhole == null || !Confirm($"Delete drillhole {drillhole.Name} with all its readings?"))
            {
                return;
            }
            database.DeleteLoggerRecords(drillhole);
            database.DeleteDrillhole(drillhole);
            Drillholes.Remove(drillhole);
            // Counted after the removal, so two drillholes left give 2.
            SelectedProject.NumOfDrillholes = Drillholes.Count;
            database.UpdateProject(SelectedProject);
        }

        /// <summary>
        /// Notes are the only editable column; a finished row edit is stored.
        /// </summary>
        private void LoggerRecordGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit && e.Row.Item is LoggerRecord record)
            {
                // RowEditEnding is raised before the edited values are committed to the item, so
                // the update is posted to run afterwards.
                Dispatcher.BeginInvoke(new Action(() => database.UpdateLoggerRecord(record)));
            }
        }

        private static bool Confirm(string question)
        {
            // Asks through MessageBox directly rather than the dialog service; only Yes confirms.
            return MessageBox.Show(question, "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is given.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
