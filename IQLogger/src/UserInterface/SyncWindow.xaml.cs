/*
 * Lets the user enter hub credentials, stores them in the local database with the password
 * encrypted for the current Windows user, and runs LoggerSync against the production hub URL from
 * the settings. The constructor fills the boxes from the first stored credentials row and
 * subscribes to the sync message and progress events, and OnClosed removes both subscriptions.
 * While a sync runs the button is disabled. Each known failure becomes a message shown both in the
 * window's text and in an error dialog. Progress arrives through OnNotify and is moved onto the UI
 * thread before any control is touched.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using IQLogger.Dialog;
using IQLogger.EventHub;
using IQLogger.HubIntegration;
using IQLogger.Logger;
using IQLogger.Properties;
using IQLogger.Utilities;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// Pushes the readings to the hub and pulls its projects and drillholes with the stored user,
    /// showing the progress LoggerSync publishes.
    /// </summary>
    public partial class SyncWindow : Window, IEventHubSubscriber
    {
        private readonly LoggerDatabase database;
        private readonly IDialogService dialogService;

        public SyncWindow(LoggerDatabase database, IDialogService dialogService)
        {
            this.database = database;
            this.dialogService = dialogService;
            InitializeComponent();

            // With no stored row, credentials is null, so the name box gets null and the password
            // box stays empty.
            var credentials = database.Credentials.FindAll().FirstOrDefault();
            UserNameBox.Text = credentials?.HubUsername;
            if (credentials?.ProtectedPassword != null)
            {
                PasswordBox.Password = ProtectUtil.Unprotect(credentials.ProtectedPassword);
            }

            EventHub.EventHub.Instance.Subscribe(Events.EVENT_LOGGER_SYNC_MESSAGE, this);
            EventHub.EventHub.Instance.Subscribe(Events.EVENT_LOGGER_SYNC_PROGRESS, this);
        }

        private async void Sync_Click(object sender, RoutedEventArgs e)
        {
            // Reusing the first stored row keeps a single credentials row. A new Credentials has
            // Id 0 until Insert gives it one, which is how Insert is chosen over Update below.
            var credentials = database.Credentials.FindAll().FirstOrDefault() ?? new Credentials();
            credentials.HubUsername = UserNameBox.Text.Trim();
            credentials.ProtectedPassword = ProtectUtil.Protect(PasswordBox.Password);
            if (credentials.Id == 0)
            {
                database.Credentials.Insert(credentials);
            }
            else
            {
                database.Credentials.Update(credentials);
            }

            // HubURL.Production is the hub this program syncs with; its address is a setting.
            var hubUrl = Settings.Default.ProductionHubURL;
            // Disabled so a second click cannot start another sync while this one awaits; the
            // finally re-enables it whatever the outcome.
            SyncButton.IsEnabled = false;
            try
            {
                // The plain password from the box goes to the hub; only its protected form is
                // stored.
                await new LoggerSync(database, new HubClient()).Sync(new HubConnectionData(credentials.HubUsername, PasswordBox.Password, hubUrl, null));
            }
            catch (InvalidUserNamePasswordException)
            {
                ShowError("The user name or password was not accepted by the hub.");
            }
            catch (UnauthorisedException)
            {
                ShowError("This user is not allowed to sync with the hub.");
            }
            catch (AboveGroundException exception)
            {
                ShowError(exception.Message + ". Please amend the depth before syncing.");
            }
            catch (UnableToParseDoubleException)
            {
                ShowError("The hub sent a value that is not a number.");
            }
            catch (FailedException exception)
            {
                ShowError(exception.Message);
            }
            catch (HttpRequestException exception)
            {
                LoggingUtil.LogException(exception);
                ShowError($"Unable to connect to the hub at {hubUrl}.");
            }
            finally
            {
                SyncButton.IsEnabled = true;
            }
        }

        private void ShowError(string message)
        {
            SyncMessageText.Text = message;
            dialogService.Show(message, "Sync", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void OnNotify(Events eventName, object message)
        {
            // Posting to the window's Dispatcher lets the events be raised from any thread. The
            // casts expect a string for messages and an int for progress.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (eventName == Events.EVENT_LOGGER_SYNC_MESSAGE)
                {
                    SyncMessageText.Text = (string)message;
                }
                else if (eventName == Events.EVENT_LOGGER_SYNC_PROGRESS)
                {
                    SyncProgressBar.Value = (int)message;
                }
            }));
        }

        protected override void OnClosed(EventArgs e)
        {
            EventHub.EventHub.Instance.UnSubscribe(Events.EVENT_LOGGER_SYNC_MESSAGE, this);
            EventHub.EventHub.Instance.UnSubscribe(Events.EVENT_LOGGER_SYNC_PROGRESS, this);
            base.OnClosed(e);
        }
    }
}
