/*
 * Synchronises local logging projects with a remote hub over HTTP, using JSON and Basic
 * authentication. The constructor starts ProjectSynctoHub at once. That method gathers the logger
 * records of active drillholes in the chosen active projects and posts them in batches of up to
 * 100. It then pulls the hub's project list through CheckforUpdates, which adds any hub drillholes
 * and projects missing locally, and finally marks uploaded drillholes, records and projects as
 * synced. Shared collection properties carry the state from one step to the next, and the sync
 * window is closed when the run ends, whether it succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using IQLogger.Extensions;
using IQLogger.Logger;
using IQLogger.Resources;
using IQLogger.UserInterface;
using IQLogger.Utilities;
using Newtonsoft.Json;
using MessageBox = System.Windows.Forms.MessageBox;

namespace IQLogger.HubIntegration
{
    public class HubIntegration
    {
        /// <summary>
        /// Local store whose Find, Update and Exists calls supply and persist projects, drillholes
        /// and logger records during a sync.
        /// </summary>
        private readonly LoggerDatabase database;
        /// <summary>
        /// Supplies the sync window, the project view to refresh and the SelectedProject slot that
        /// DrillholesControl reads when drillholes are added.
        /// </summary>
        private readonly ProjectsControl _projectsControl;
        private readonly MainWindow mainWindow;

        /// <summary>
        /// Holds one PushData per collected logger record, in collection order; the upload batches
        /// are cut from this list.
        /// </summary>
        public List<PushData> _PushData { get; set; }
        /// <summary>
        /// Reusable batch buffer: it is cleared and refilled with up to 100 entries before each
        /// post when more than 100 records are queued.
        /// </summary>
        public List<PushData> _PushDataSegment { get; set; }

        /// <summary>
        /// Deserialized reply from the hub's getprojects endpoint, with one element per hub
        /// project; CheckforUpdates walks it by index.
        /// </summary>
        public PullData[] _PullData{ get; set; }
        /// <summary>
        /// JSON body of the most recent post, either one batch or the whole list.
        /// </summary>
        public String jsondata { get; set; }
        public string HubUsername { get; set; }
        public string HubPassword { get; set; }
        public string HubURL { get; set; }

        /// <summary>
        /// Construction runs a full sync immediately, so all dependencies must be ready before the
        /// object is created.
        /// </summary>
        public HubIntegration(ObservableCollection<Project> ProjectstoSync, string HubUsername, string HubPassword, string HubURL, LoggerDatabase database, ProjectsControl ProjControl, MainWindow mainWin)
        {
            this.database = database;
            this.HubUsername = HubUsername;
            this.HubPassword = HubPassword;
            this.HubURL = HubURL;
            _projectsControl = ProjControl;
            mainWindow = mainWin;

            // ProjectSynctoHub is async void, so this catch only sees exceptions thrown before its
            // first await; later failures do not come back through this call.
            try
            {
                ProjectSynctoHub(ProjectstoSync, HubUsername, HubPassword, HubURL);
            }
            catch (Exception err)
            {
                LoggingUtil.LogError(string.Format("ProjectSynctoHub did not execute correctly. Err returned: {0}", err));
            }
        }

        /// <summary>
        /// These collections are recreated at the start of each sync that has projects, then filled
        /// in order: candidate drillholes, then valid ones, then their records.
        /// </summary>
        public ObservableCollection<Drillhole> DrillholestoSync { get; set; }
        public ObservableCollection<Drillhole> ValidDrillholes { get; set; }
        public ObservableCollection<LoggerRecord> LoggerRecords { get; set; }
        public ObservableCollection<Drillhole> ExistingDrillholes { get; set; }
        /// <summary>
        /// Scratch list that is cleared and refilled once per project, both when statuses are
        /// computed and while hub drillholes are matched.
        /// </summary>
        public ObservableCollection<Drillhole> DrillholesforProj { get; set; }
        public ObservableCollection<Drillhole> InactiveDrillholes { get; set; }

        /// <summary>
        /// Temporary slot for the drillhole being built from hub data. It is set just before each
        /// synchronous dispatcher call that adds it.
        /// </summary>
        public Drillhole Drillhole { get; set; }
        public Project newProject { get; set; }
        public Project newCoreType { get; set; }

        /// <summary>
        /// Runs push then pull: collect, check, upload, download, mark as synced, then recompute
        /// each project's status. Any check that fails closes the sync window and stops the run.
        /// </summary>
        private async void ProjectSynctoHub(ObservableCollection<Project> ProjectstoSync, string HubUsername, string HubPassword, string HubURL)
        {
            // If any argument is null the run is only logged; no message is shown and the sync
            // window stays open.
            if (ProjectstoSync == null || HubUsername == null || HubPassword == null || HubURL == null)
            {
                LoggingUtil.LogError(string.Format("One or more parameters required for Syncing was found to be null, Sync was aborted."));
                return;
            }
            // With no projects selected nothing is uploaded. The pull still runs, and because no
            // local project matches, every hub project whose name is not in the database is
            // created.
            if (ProjectstoSync.Count() < 1)
            {
                if (await CheckforUpdates(ProjectstoSync))
                {
                    _projectsControl.ProjectsView.Refresh();
                    MessageBox.Show(UINotifications.PullSuccessful);
                    _projectsControl.SyncWindow.Close();
                }
                return;
            }

            DrillholestoSync = new ObservableCollection<Drillhole>();
            ValidDrillholes = new ObservableCollection<Drillhole>();
            ExistingDrillholes = new ObservableCollection<Drillhole>();
            LoggerRecords = new ObservableCollection<LoggerRecord>();
            DrillholesforProj = new ObservableCollection<Drillhole>();
            InactiveDrillholes = new ObservableCollection<Drillhole>();

            bool updated = false;
            bool download = false;

            DrillholestoSync.Clear();
            ValidDrillholes.Clear();

            foreach (var ProjecttoSync in ProjectstoSync)
            {
                if (ProjecttoSync.Status == StatusEnum.InActive)
                {
                    // Drillholes of inactive projects are never uploaded. They are kept so
                    // CheckforUpdates can match them by name and not create hub duplicates of
                    // them.
                    InactiveDrillholes.AddAll(database.Drillholes.Find(x => x.Project.Id == ProjecttoSync.Id, 0, int.MaxValue));
                }

                if (ProjecttoSync.Status == StatusEnum.Active)
                {
                    DrillholestoSync.AddAll(database.Drillholes.Find(x => x.Project.Id == ProjecttoSync.Id, 0, int.MaxValue));
                }


            }

            // A drillhole is uploaded only if it is active and holds at least one logger record;
            // empty or inactive holes are skipped.
            foreach (var drillholetosync in DrillholestoSync)
            {
                if (drillholetosync.NumOfLoggerRecords > 0 && drillholetosync.Status == StatusEnum.Active)
                { ValidDrillholes.Add(drillholetosync); }
            }


            _PushData = new List<PushData>();
            foreach (var ValidDrillholetoSync in ValidDrillholes)
            {
                // Records are matched by project name and drillhole name rather than by id, so
                // drillholes with the same names in the same project share records.
                LoggerRecords.AddAll(database.LoggerRecords.Find(x => x.Drillhole.Project.Name == ValidDrillholetoSync.Project.Name && x.Drillhole.Name == ValidDrillholetoSync.Name, 0, int.MaxValue));
            }

            bool DLonly = false;
            bool Upload = false;

            // Without any records the run becomes a download-only sync and skips the upload step.
            if (LoggerRecords.Count < 1)
            {
                DLonly = true;
            }

            foreach (LoggerRecord record in LoggerRecords)
            {
                // One negative reading depth stops the whole sync before anything is posted; the
                // message names the drillhole that holds it.
                if (record.OrientationFeature.Depth < 0)
                {
                    MessageBox.Show(UINotifications.NegativeDepthFound + string.Format("{0}", record.Drillhole));
                    _projectsControl.SyncWindow.Close();
                    return;
                }

                PushData pData = CreatePushData(record);
                _PushData.Add(pData);

                // The check follows an Add, so once any record has been converted DLonly ends up
                // false.
                if (_PushData.Count < 1)
                {
                    DLonly = true;
                }else
                {
                    DLonly = false;
                }
            }

            if (!DLonly)
            {
                // The posts run on a worker thread, which keeps the blocking WebClient calls off
                // the UI thread; Upload is read after the await.
                await Task.Run(() =>
                {
                    _projectsControl.SyncWindow.SyncStatus = "Uploading...";
                    _PushDataSegment = new List<PushData>();

                    // Example: 250 records give ceil(2.5) = 3 segments, covering indices 0–99,
                    // 100–199 and 200–249. With exactly 100 records the single-post branch below
                    // is used.
                    double noOfSegments = Math.Ceiling(_PushData.Count() / (double)100);

                    if (_PushData.Count() > 100)
                    {
                        for (int i = 1; i <= noOfSegments; i++)
                        {
                            int num = 0;
                            num = i * 100;
                            _PushDataSegment.Clear();

                            // The upper bound x < Count stops the last segment at the end of the
                            // list, so it may hold fewer than 100 entries.
                            for (int x = num - 100; x < num && x < _PushData.Count(); x++)
                            {
                                _PushDataSegment.Add(_PushData[x]);
                            }
                            jsondata = JsonConvert.SerializeObject(_PushDataSegment);
                            Upload = Push(HubUsername, HubPassword, HubURL, jsondata);

                            // A failed batch leaves only the worker lambda; Upload stays false and
                            // later batches are not sent. Batches posted earlier stay on the hub.
                            if (!Upload)
                            {
                                return;
                            }
                        }


                    }else
                    {
                        jsondata = JsonConvert.SerializeObject(_PushData);
                        Upload = Push(HubUsername, HubPassword, HubURL, jsondata);
                    }
                });
            }

            // The pull runs only after a fully successful upload or on a download-only run; after
            // a failed push the window is not closed here.
            if (Upload || DLonly)
            {
                bool startDownload = await CheckforUpdates(ProjectstoSync);
                download = startDownload;
            }

            if (download)
            {
                // Records are marked synced only after the pull has succeeded as well as the push.
                updated = UpdateRecords();
            }

            // Both alternatives need updated and download, so the upload result does not change
            // which branch is taken here.
            if (Upload && updated && download || !Upload && updated && download)
            {
                foreach (var Project in ProjectstoSync)
                {
                    if (Project.Status == StatusEnum.Active)
                    {
                        // A project's status comes from its drillholes as they are stored after
                        // the pull, so drillholes just added from the hub count too.
                        DrillholesforProj.Clear();
                        DrillholesforProj.AddAll(database.Drillholes.Find(x => x.Project.Name == Project.Name, 0, int.MaxValue));
                        foreach (var drillholeitem in DrillholesforProj)
                        {
                            // The first unsynced drillhole marks the project unsynced and ends the
                            // scan. Otherwise every drillhole sets Synced, and a project with no
                            // drillholes keeps its earlier status.
                            if (drillholeitem.SyncStatus == SyncStatusEnum.UnSynced)
                            {
                                Project.SyncStatus = SyncStatusEnum.UnSynced;
                                break; 
                            }
                            { Project.SyncStatus = SyncStatusEnum.Synced; }
                        }
     
                        database.Projects.Update(Project);
                    }

                }

                _projectsControl.ProjectsView.Refresh();
                MessageBox.Show(UINotifications.SyncSuccessful);
                _projectsControl.SyncWindow.Close();
            }

        }

        /// <summary>
        /// Posts one JSON payload and returns true on success. On failure it shows a message, logs
        /// the error and returns false without throwing.
        /// </summary>
        private bool Push(string HubUsername,string HubPassword,string HubURL,string PUSHdata)
        {
            using (var webClient = new WebClient())
            {
                string username = HubUsername;
                string password = HubPassword;
                string combined = username + ":" + password;
                // Basic credentials are the ASCII bytes of "user:password" encoded in Base64; for
                // example "a:b" becomes "YTpi".
                combined = Convert.ToBase64String(Encoding.ASCII.GetBytes(combined));

                webClient.Headers.Add(HttpRequestHeader.Authorization, "Basic " + combined);
                webClient.Headers.Set(HttpRequestHeader.ContentType, "application/json");

                try
                {
                    // The path is appended directly, so HubURL has to end with a slash to form a
                    // valid address.
                    webClient.UploadString(HubURL + "api/tools/iqlogger/", PUSHdata);
                    return true;

                } catch (Exception err)
                {
                    // WebClient failures carry the HTTP status inside the message text, so a 401
                    // reply is detected by matching the substring and reported as a credentials
                    // error.
                    if (err.Message.Contains("401"))
                    {
                        MessageBox.Show("Incorrect Username or Password");
                    }else
                    {
                        MessageBox.Show(UINotifications.SyncFail);
                    }
                        
                    LoggingUtil.LogError(string.Format("Unable to sync to Hub, failed on PUSH, error: {0}", err));
                    return false;
                }


            }
        }

        /// <summary>
        /// Marks every valid active drillhole, and the drillhole and project of every collected
        /// record, as synced, then saves them. It returns true in all cases.
        /// </summary>
        private bool UpdateRecords()
        {
            foreach (Drillhole drillhole in ValidDrillholes)
            {
                if (drillhole.Status == StatusEnum.Active)
                {
                    drillhole.SyncStatus = SyncStatusEnum.Synced;
                    database.Drillholes.Update(drillhole);
                }

            }

            foreach (LoggerRecord record in LoggerRecords)
            {

                // The drillhole and project changes are made through the record's references and
                // saved by updating the record, not the drillhole or project entries.
                record.Drillhole.SyncStatus = SyncStatusEnum.Synced;
                record.Drillhole.Project.SyncStatus = SyncStatusEnum.Synced;

                database.LoggerRecords.Update(record);
            }

            return true;
        }

        /// <summary>
        /// Pulls the hub project list and merges it into local data. Returns false if the download
        /// fails or any step throws, and true otherwise, including when the hub sends an empty
        /// list.
        /// </summary>
        private async Task<bool> CheckforUpdates(ObservableCollection<Project> ProjectstoSync)
        {
            try
            {
                string getdata;
                int i;
                bool ProjectMatch;
                bool DrillholeMatch;

                {
                    getdata = Pull(HubUsername, HubPassword, HubURL);

                    // Pull has already shown the error message, so a null result just stops the
                    // merge.
                    if (getdata == null)
                    {
                        return false;
                    }

                    _PullData = JsonConvert.DeserializeObject<PullData[]>(getdata);
                    int noofLists = _PullData.Count();

                    if (noofLists == 0)
                    {
                        MessageBox.Show("No Data recieved from HUB");
                        return true;
                    }

                    // The index is advanced only at the end of the body, after the awaited worker
                    // task finishes. That keeps i fixed while the lambda below reads _PullData[i].
                    for (i = 0; i <= noofLists - 1;)
                    {
                        ProjectMatch = false;
                        DrillholeMatch = false;

                        // The first pass runs on the calling thread. Each local project with the
                        // same name gets the hub's structure and custom lists, is saved, and its
                        // drillholes are re-saved carrying the pulled structure list.
                        foreach (var AppProject in ProjectstoSync)
                        {
                            if (AppProject.Name == _PullData[i].Project)
                            {
                                AssignLists(AppProject, _PullData[i]);
                                _projectsControl.SelectedProject = AppProject;
                                database.Projects.Update(_projectsControl.SelectedProject);
                                DrillholesControl drillholesControl = new DrillholesControl(mainWindow, database, _projectsControl);
                                DrillholesforProj.Clear();
                                DrillholesforProj.AddAll(database.Drillholes.Find(x => x.Project.Name == AppProject.Name, 0, int.MaxValue));
                                foreach (var drillholeitem in DrillholesforProj)
                                {
                                    drillholesControl.SelectedDrillhole = drillholeitem;
                                    drillholesControl.SelectedDrillhole.Project.PulledStructureList = AppProject.PulledStructureList;
                                    database.Drillholes.Update(drillholesControl.SelectedDrillhole);
                                }
                            }
                        }

                        // The status text is updated without being awaited; i is passed by value,
                        // so it shows this project's name even after the loop moves on.
                        Task tsk = UIUpdated(i);

                        await Task.Run(() =>
                        {

                            foreach (var AppProject in ProjectstoSync)
                            {
                                // ProjectMatch limits the drillhole merge to the first local
                                // project whose name matches, even if several selected projects
                                // share the name.
                                if (AppProject.Name == _PullData[i].Project && !ProjectMatch)
                                {
                                    ProjectMatch = true;
                                    List<JDrillhole> drillholes = _PullData[i].Drillholes;
                                    // DrillholesforProj is an observable collection, so it is
                                    // changed through the UI dispatcher while this block runs on a
                                    // worker thread.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        DrillholesforProj.Clear();
                                    });

                                    // Candidates come from both active and inactive drillholes of
                                    // that project name, so a hub hole is seen as existing if a
                                    // local hole of either status has the same name.
                                    foreach (var drillholeitem in DrillholestoSync)
                                    {
                                        if (drillholeitem.Project.Name == _PullData[i].Project)
                                        {
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                DrillholesforProj.Add(drillholeitem);
                                            });
                                        }
                                    }

                                    foreach (var drillholeitem in InactiveDrillholes)
                                    {
                                        if (drillholeitem.Project.Name == _PullData[i].Project)
                                        {
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                DrillholesforProj.Add(drillholeitem);
                                            });
                                        }
                                    }

                                    foreach (var drillholelist in drillholes)
                                    {
                                        DrillholeMatch = false;
                                        foreach (var drillholeitem in DrillholesforProj)
                                        {
                                            // Matching is an exact, case-sensitive comparison
                                            // between the hub DrillholeID and the local drillhole
                                            // name.
                                            if (drillholelist.DrillholeID == drillholeitem.Name)
                                            {
                                                DrillholeMatch = true;
                                            }
                                        }

                                        if (!DrillholeMatch)
                                        {
                                            // CoreType is created before AssignDrillhole because
                                            // that method sets the hole type on it and reads its
                                            // diameter.
                                            Drillhole = new Drillhole() { Project = AppProject, CoreType = new CoreType() };
                                            AssignDrillhole(Drillhole, drillholelist);

                                            // Invoke blocks until the UI thread has added the
                                            // drillhole, so the shared Drillhole property is not
                                            // overwritten before AddDrillhole reads it.
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                _projectsControl.SelectedProject = AppProject;
                                                DrillholesControl drillholesControl = new DrillholesControl(mainWindow, database, _projectsControl);
                                                drillholesControl.AddDrillhole(Drillhole);
                                            });
                                        }

                                    }



                                }

                            }

                            // A hub project with no local project of the same name, selected or
                            // not, is created with all of its drillholes.
                            if (!ProjectMatch && !database.Projects.Exists(x => x.Name == _PullData[i].Project))
                            {
                                // AssignProject writes through this newProject property, so the
                                // property has to be set before that call.
                                newProject = new Project();
                                AssignProject(newProject, _PullData[i]);

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    // The project is added through the UI control before its
                                    // drillholes, because each drillhole is added with the new
                                    // project selected.
                                    _projectsControl.AddProject(newProject);
                                });

                                foreach (var drillholelist in _PullData[i].Drillholes)
                                {
                                    Drillhole = new Drillhole() { Project = newProject, CoreType = new CoreType() };
                                    AssignDrillhole(Drillhole, drillholelist);

                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        _projectsControl.SelectedProject = newProject;
                                        DrillholesControl drill = new DrillholesControl(mainWindow, database, _projectsControl);
                                        drill.AddDrillhole(Drillhole);
                                    });
                                }

                                // The drillhole count is taken from the hub list, not from what
                                // was actually added, and the project is then saved.
                                newProject.NumOfDrillholes = _PullData[i].Drillholes.Count;
                                database.Projects.Update(newProject);

                            }

                        });

                        int num = i;
                        i = num + 1;

                    }

                    return true;


                }
            }
            catch (Exception err)
            {
                // Any exception during the merge, such as an unknown enum name or a bad number
                // string, ends the whole pull here: the window closes and false is returned.
                MessageBox.Show(UINotifications.SyncErrorFound);
                _projectsControl.SyncWindow.Close();
                LoggingUtil.LogError(string.Format("Unable to sync to Hub, error: {0}", err));
                return false;
            }

        }

        /// <summary>
        /// Runs a worker task that posts a status text change to the UI thread, naming the hub
        /// project at index i.
        /// </summary>
        private Task UIUpdated(int i)
        {
            return Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _projectsControl.SyncWindow.SyncStatus = string.Format("Downloading...Project: {0} Processing", _PullData[i].Project);
                });
            });
        }

        /// <summary>
        /// Downloads the hub's project list as a JSON string with the same Basic credentials as
        /// Push. On failure it shows a message, logs the error and returns null.
        /// </summary>
        private string Pull(string HubUsername, string HubPassword, string HubURL)
        {
            using (var webClient = new WebClient())
            {
                string username = HubUsername;
                string password = HubPassword;
                string combined = username + ":" + password;
                combined = Convert.ToBase64String(Encoding.ASCII.GetBytes(combined));

                webClient.Headers.Add(HttpRequestHeader.Authorization, "Basic " + combined);
                try
                {
                    return webClient.DownloadString(HubURL + "api/tools/iqlogger/getprojects");

                }
                catch (Exception err)
                {
                    if (err.Message.Contains("401"))
                    {
                        MessageBox.Show("Incorrect Username or Password");
                    }else
                    {
                        MessageBox.Show(UINotifications.SyncFail);
                    }
                        
                    LoggingUtil.LogError(string.Format("Unable to sync to Hub, failed on PULL, error: {0}", err));
                    return null;
                }

            }
        }

        /// <summary>
        /// Maps one logger record to the upload shape. Type is always "Structural", core diameter
        /// is always 1, and the version is that of the running assembly.
        /// </summary>
        private PushData CreatePushData(LoggerRecord record)
        {
            // Config.Dip is sent with its sign flipped, so a stored dip of 60 is sent as -60. The
            // initial quaternion parts are cast to int, which truncates toward zero, so 0.7
            // becomes 0 and -0.7 becomes 0.
            var pData = new PushData()
            {
                ProjectName = record.Drillhole.Project.Name,
                DrillholeName = record.Drillhole.Name,
                Type = "Structural",
                BatteryStatus = record.BatteryStatus,
                LoggerRecordId = record.Id,
                RowNumber = record.RowNumber.ToString(),
                ReadingDate = record.DateTime,
                UnitOfMeasure = record.Drillhole.Project.Unit.ToString(),
                CanvasPointX = record.CanvasCoordinates.X,
                CanvasPointY = record.CanvasCoordinates.Y,
                Notes = record.Notes,
                MetaDataList1 = record.CustomList1Item,
                MetaDataList2 = record.CustomList2Item,
                FirmwareVersion = record.Firmware,
                SoftwareVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                ToolSerialNumber = record.serialNumber,

                Config = new JConfig()
                {
                    Structure = new JStructure()
                    {
                        Name = record.Config.Structure,
                        Description = record.Config.StructureDesc,
                        Code = record.Config.StructureCode,
                        Type = record.Config.StructureType
                    },

                    CoreAlignment = record.Config.CoreAlignment.ToString(),
                    Depth = (float)record.Config.Depth,
                    Dip = (float)(-1 * record.Config.Dip),
                    Azimuth = (float)record.Config.Azimuth,
                    CoreDiameter = (float)1,
                    LoggerName = record.Config.LoggerName
                },

                OrientationFeature = new JOrientationFeature()
                {
                    QuaternionX = (float)record.OrientationFeature.Quaternion.X,
                    QuaternionY = (float)record.OrientationFeature.Quaternion.Y,
                    QuaternionZ = (float)record.OrientationFeature.Quaternion.Z,
                    QuaternionW = (float)record.OrientationFeature.Quaternion.W,
                    InitialQuaternionX = (int)record.OrientationFeature.InitialQuaternion.X,
                    InitialQuaternionY = (int)record.OrientationFeature.InitialQuaternion.Y,
                    InitialQuaternionZ = (int)record.OrientationFeature.InitialQuaternion.Z,
                    InitialQuaternionW = (int)record.OrientationFeature.InitialQuaternion.W,
                    AlphaAngle = (float)record.OrientationFeature.AlphaAngle,
                    BetaAngle = (float)record.OrientationFeature.BetaAngle,
                    GammaAngle = record.OrientationFeature.GammaAngle,
                    MovementDirection = record.OrientationFeature.Movement,
                    Depth = (float)record.OrientationFeature.Depth,
                    Dip = record.OrientationFeature.Dip,
                    DipDirection = record.OrientationFeature.DipDirection,
                    NormalTrend = record.OrientationFeature.NormalTrend,
                    NormalDip = record.OrientationFeature.NormalDip,
                    Questionable = record.OrientationFeature.Questionable,
                    PlaneID = record.OrientationFeature.PlaneID
                },

                DrillholeOrientation = new JDrillholeOrientation()
                {
                    NormalDip = record.Drillhole.OrientationDrillhole.NormalDip,
                    NormalTrend = record.Drillhole.OrientationDrillhole.NormalTrend,
                    DrillCanvasPtX = record.Drillhole.OrientationDrillhole.CanvasCoordinates.X,
                    DrillCanvasPtY = record.Drillhole.OrientationDrillhole.CanvasCoordinates.Y
                }

            };

            return pData;
        }


        /// <summary>
        /// Fills a new drillhole from hub data. It is marked as created from the hub, active and
        /// synced, with bottom-of-core alignment.
        /// </summary>
        private void AssignDrillhole(Drillhole Drillhole, JDrillhole drillholeitem)
        {
            Drillhole.Name = drillholeitem.DrillholeID;
            // An empty hole type defaults to BQ. Any other text is parsed ignoring case, and a
            // name that does not exist throws.
            if (drillholeitem.HoleType != "")
            {
                Drillhole.CoreType.DrillholeType = (DrillholeType)Enum.Parse(typeof(DrillholeType), drillholeitem.HoleType, true);
            }
            else
            {
                Drillhole.CoreType.DrillholeType = DrillholeType.BQ;
            }

            Drillhole.Dip = Convert.ToDouble(drillholeitem.PlannedDip);
            Drillhole.Depth = Convert.ToDouble(drillholeitem.PlannedDepth);
            Drillhole.TrueNorthAzimuth = Convert.ToDouble(drillholeitem.PlannedTnAzimuth);
            Drillhole.MineGridAzimuth = Convert.ToDouble(drillholeitem.PlannedMineAzimuth);
            Drillhole.MagneticAzimuth = Convert.ToDouble(drillholeitem.PlannedMagneticAzimuth);
            Drillhole.Created = CreatedAtEnum.Hub;
            // The orientation is built from the planned dip and the true-north azimuth; the
            // mine-grid and magnetic azimuths are only stored.
            Drillhole.OrientationDrillhole = new OrientationDrillhole(Drillhole.Dip, Drillhole.TrueNorthAzimuth);
            Drillhole.CoreAlignment = CoreAlignment.BottomOfCore;
            // The diameter follows the hole type set above; it falls back to 0 only when CoreType
            // is null.
            Drillhole.CoreDiameter = Drillhole.CoreType?.Diameter ?? 0;
            Drillhole.Status = StatusEnum.Active;
            Drillhole.SyncStatus = SyncStatusEnum.Synced;
        }


        /// <summary>
        /// The lists are written to the Project parameter, but the remaining fields are written to
        /// the newProject property; the only caller here passes that same object.
        /// </summary>
        private void AssignProject(Project Project, PullData _PullData)
        {
            AssignLists(Project, _PullData);
            newProject.Name = _PullData.Project;
            newProject.Status = StatusEnum.Active;
            // The unit text is parsed ignoring case; a missing or unknown unit throws and ends the
            // pull.
            newProject.Unit = (UnitOfMeasureEnum)Enum.Parse(typeof(UnitOfMeasureEnum), _PullData.UnitofMeasure, true);
            newProject.MineGridOffset = Convert.ToDouble(_PullData.MineGridOffset);
            newProject.MagneticDeclinationOffset = Convert.ToDouble(_PullData.MagneticDeclinationOffset);
            newProject.SyncStatus = SyncStatusEnum.Synced;
            newProject.Created = CreatedAtEnum.Hub;

        }


        /// <summary>
        /// Copies hub structures and custom lists onto a project. Custom lists are chosen by
        /// substrings of their names, such as "Structural" with "One", or "Geotech" with "Two".
        /// </summary>
        private void AssignLists(Project newProject, PullData _PullData)
        {
            var structures = _PullData.Structures;
            var customlists = _PullData.CustomLists;
            IList<string> hubStructuresList = new List<string>();
            IList<HubStructureFilter> hubStructureFilters = new List<HubStructureFilter>();

            // Project.HubStructures is replaced only when the hub sends at least one structure; an
            // empty list leaves the old value.
            if (structures.Count > 0)
            {

                foreach (var hubstruct in structures)
                {
                    hubStructuresList.Add(hubstruct.Name);
                }

                var hubStructures = new string[hubStructuresList.Count()];
                hubStructuresList.CopyTo(hubStructures, 0);
                newProject.HubStructures = hubStructures;


                foreach (var hubstructure in newProject.HubStructures)
                {
                    HubStructureFilter hubStructureFilter = new HubStructureFilter(hubstructure, true);
                    hubStructureFilters.Add(hubStructureFilter);
                }

            }

            if (customlists.Count > 0)
            {
                // Both structural lists are cleared only when both already exist; a list is
                // replaced below only if a matching name arrives.
                if (newProject.StructuralModeList1 != null && newProject.StructuralModeList2 != null)
                {
                    newProject.StructuralModeList1.Clear();
                    newProject.StructuralModeList2.Clear();
                }


                foreach (var customitem in customlists)
                {
                    if (customitem.Name.Contains("Structural") && customitem.Name.Contains("One"))
                    {
                        // A single-space entry is put at index 0, and the hub's item list object
                        // itself becomes the project's list.
                        customitem.Items.Insert(0, " ");
                        newProject.StructuralModeList1 = customitem.Items;
                        if (customitem.Items.Count == 0) { newProject.DisplayTitle1 = null; }
                        else
                        {
                            newProject.DisplayTitle1 = customitem.DisplayName;
                        }
                    }

                    if (customitem.Name.Contains("Structural") && customitem.Name.Contains("Two"))
                    {
                        customitem.Items.Insert(0, " ");
                        newProject.StructuralModeList2 = customitem.Items;
                        if (customitem.Items.Count == 0) { newProject.DisplayTitle2 = null; }
                        else
                        {
                            newProject.DisplayTitle2 = customitem.DisplayName;
                        }
                    }

                    if (customitem.Name.Contains("Geotech") && customitem.Name.Contains("One"))
                    {
                        customitem.Items.Insert(0, " ");
                        newProject.GeoTechModeList1 = customitem.Items;
                    }

                    if (customitem.Name.Contains("Geotech") && customitem.Name.Contains("Two"))
                    {
                        customitem.Items.Insert(0, " ");
                        newProject.GeoTechModeList2 = customitem.Items;
                    }

                }


            }

            // The raw pulled lists are always stored, even when empty, and later copied to each
            // drillhole's project reference.
            newProject.PulledStructureList = structures;
            newProject.PulledCustomList = customlists;


        }

    }



    /// <summary>
    /// Shape of one element of the getprojects reply. Offsets and drillhole numbers come as strings
    /// and are converted when projects and drillholes are built.
    /// </summary>
    public class PullData
    {
        public string Id { get; set; }
        public string Project { get; set; }
        public string UnitofMeasure { get; set; }
        public string MineGridOffset { get; set; }
        public string MagneticDeclinationOffset { get; set; }
        public List<JStructure> Structures { get; set; }
        public List<JCustomList> CustomLists { get; set; }
        public List<JDrillhole> Drillholes { get; set; }
    }

    /// <summary>
    /// A named hub option list. Its Name decides which project list it fills, and DisplayName
    /// becomes the title of structural lists.
    /// </summary>
    public class JCustomList
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public List<string> Items { get; set; }
    }

    public class JDrillhole
    {
        public string Uuid { get; set; }
        public string DrillholeID { get; set; }
        public string HoleType { get; set; }
        public string PlannedDip { get; set; }
        public string PlannedDepth { get; set; }
        public string PlannedTnAzimuth { get; set; }
        public string PlannedMineAzimuth { get; set; }
        public string PlannedMagneticAzimuth { get; set; }
    }

    /// <summary>
    /// Upload shape for one logger record. Posts send a JSON array of these, with at most 100 per
    /// post.
    /// </summary>
    public class PushData
    {
        public string ProjectName { get; set; }
        public string DrillholeName { get; set; }
        public string LoggerRecordId { get; set; }
        public string Type { get; set; }
        public double BatteryStatus { get; set; }
        public string RowNumber { get; set; }
        public string ReadingDate { get; set; }
        public string UnitOfMeasure { get; set; }
        public double CanvasPointX { get; set; }
        public double CanvasPointY { get; set; }
        public string Notes { get; set; }
        public string MetaDataList1 { get; set; }
        public string MetaDataList2 { get; set; }
        public string FirmwareVersion { get; set; }
        public string SoftwareVersion { get; set; }
        public string ToolSerialNumber { get; set; }
        public JConfig Config { get; set; }
        public JOrientationFeature OrientationFeature { get; set; }
        public JDrillholeOrientation DrillholeOrientation { get; set; }
    }

    /// <summary>
    /// Record configuration as uploaded; CoreDiameter is nullable, but CreatePushData always sets
    /// it to 1.
    /// </summary>
    public class JConfig
    {
        public JStructure Structure { get; set; }
        public string CoreAlignment { get; set; }
        public float Depth { get; set; }
        public float Dip { get; set; }
        public float Azimuth { get; set; }
        public float? CoreDiameter { get; set; }
        public string LoggerName { get; set; }
    }





}
