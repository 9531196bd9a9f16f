/*
 * Options dialog that checks for a newer build, downloads and launches it as an updater, sends
 * user feedback, and turns shell thumbnail integration and the file association on or off. Network
 * work runs through WebClient instances kept in fields, so closing the window can cancel any of
 * them. Shell integration copies the running executable to the integration path and registers it
 * with RegAsm in a separate, possibly elevated process. That process's exit is handled back on
 * this window. After each change the Invalidate methods reread the registration state and set the
 * labels, the enabling and the mode fields that the click handlers read.
 */
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Net;
using System.Text;
using System.ComponentModel;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using ELTADEX.DravaRel.Windows.Threading;
using BrameTix.TheViewer;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window
    {
        private const string DownloadPageUrl = "http://lytro.example/TheViewer.aspx";
        private const string FeedbackPageUrl = "http://optics.example/Lytro/Feedback.ashx";
        private const string VersionCheckUrl = "http://optics.example/Lytro/TheViewer.aspx/viewerversion";
        private const string UpdateUrl = "https://optics.example/Lytro/TheViewer.aspx/download";

        /// <summary>
        /// Local path of the running executable. It stays null when the assembly was not loaded
        /// from a file; integration is then disabled and the update link opens the download page
        /// instead.
        /// </summary>
        private string _thisPath;

        private WebClient _versionClient;
        private WebClient _updateClient;
        /// <summary>
        /// Temp file the update is written to; set when the download starts and read when it
        /// completes or is cleaned up.
        /// </summary>
        private string _downloadDestination;
        private WebClient _feedbackClient;
        private Process _regAsmProcess;
        /// <summary>
        /// True when the integration button will enable integration, false when it will disable it;
        /// recomputed by InvalidateRegistration.
        /// </summary>
        private bool _isRegistering;
        /// <summary>
        /// Same meaning for the file association; recomputed by InvalidateAssociation.
        /// </summary>
        private bool _isAssociating;

        public OptionsWindow()
        {
            this.InitializeComponent();

            InvalidateRegistration();
            InvalidateAssociation();
            FeedbackFrom.Text = AppSettings.Default.FeedbackFrom;

            // CodeBase is a URI, and only a file URI has a local path that can be copied or
            // replaced by the updater.
            Uri codeBase = new Uri(typeof(App).Assembly.CodeBase);
            if (codeBase.IsFile)
            {
                _thisPath = codeBase.LocalPath;
            }
            else
            {
                IntegrationButton.IsEnabled = false;
            }
        }

        public bool IsElevationRequired { get { return !App.IsElevated; } }
        public Version Version { get { return typeof(App).Assembly.GetName().Version; } }

        protected override void OnClosed(EventArgs e)
        {
            // Persists the feedback sender so the next dialog opens with it filled in.
            AppSettings.Default.FeedbackFrom = FeedbackFrom.Text;

            // Cancels any web request still in progress; each client exists only once its action
            // has been started.
            if (_versionClient != null)
                _versionClient.CancelAsync();

            if (_updateClient != null)
                _updateClient.CancelAsync();

            if (_feedbackClient != null)
                _feedbackClient.CancelAsync();

            base.OnClosed(e);
        }

        public bool? ShowDialogAndUpdate()
        {
            // Starts the update download before entering the modal loop, so its progress and
            // completion events are handled while the dialog is shown.
            OnVersionUpdateClicked(this, null);
            return ShowDialog();
        }

        private async void OnVersionCheckClicked(object sender, RoutedEventArgs e)
        {
            var link = (Hyperlink)sender;
            // The link is disabled and relabeled for the request; only the general error path
            // turns it back on.
            link.IsEnabled = false;
            link.Inlines.Clear();
            link.Inlines.Add("checking...");

            _versionClient = new WebClient();

            string latestVersion = "unknown";
            // An InvalidOperationException is swallowed with no message and leaves the link
            // disabled; every other failure is reported and rearms the link.
            try
            {
                latestVersion = await _versionClient.DownloadStringTaskAsync(VersionCheckUrl);

                Version otherVersion = new Version(latestVersion);
                LatestVersion.Text = otherVersion + " ";

                if (otherVersion > Version)
                {
                    Hyperlink updateLink = new Hyperlink(new Run("update"));
                    updateLink.Click += OnVersionUpdateClicked;
                    LatestVersion.Inlines.Add(updateLink);
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "An error occured when checking the latest version:" + Environment.NewLine + Environment.NewLine + ex.Message, "Latest version", MessageBoxButton.OK, MessageBoxImage.Hand);

                // let the user check again
                link.Inlines.Clear();
                link.Inlines.Add("check");
                link.IsEnabled = true;
            }
        }

        public static bool IsUpdateAvailable
        {
            get
            {
                try
                {
                    // Synchronous request on the calling thread; any failure, including an
                    // unreachable server or a malformed version string, reports no update.
                    var client = new WebClient();
                    string other = client.DownloadString(VersionCheckUrl);
                    var otherVersion = new Version(other);

                    return typeof(App).Assembly.GetName().Version < otherVersion;
                }
                catch { }

                return false;
            }
        }

        private void OnVersionUpdateClicked(object sender, RoutedEventArgs e)
        {
            // Without a local file path there is nothing to replace, so the browser download page
            // is opened instead.
            if (_thisPath == null)
            {
                OpenDownloadPage(sender, e);
                return;
            }

            _updateClient = new WebClient();
            _updateClient.DownloadProgressChanged += OnUpdateDownloadProgressChanged;
            _updateClient.DownloadFileCompleted += OnUpdateDownloadCompleted;

            try
            {
                _downloadDestination = GenerateDestinationPath();
                // Progress and completion arrive through the handlers attached above; a failure
                // while starting is fed into the same completion handler as an error.
                _updateClient.DownloadFileAsync(new Uri(UpdateUrl), _downloadDestination);
            
                LatestVersion.Inlines.Clear();
                LatestVersion.Inlines.Add(new Hyperlink(new Run("downloading..."))
                {
                    IsEnabled = false,
                });
            }
            catch (Exception ex)
            {
                OnUpdateDownloadCompleted(sender, new AsyncCompletedEventArgs(ex, false, null));
            }
        }

        private void OnUpdateDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            UpdateProgress.Visibility = System.Windows.Visibility.Visible;
            // Byte counts are used directly as maximum and value, so the bar shows the fraction
            // received.
            UpdateProgress.Maximum = e.TotalBytesToReceive;
            UpdateProgress.Value = e.BytesReceived;
        }

        private void OnUpdateDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            UpdateProgress.Visibility = System.Windows.Visibility.Collapsed;

            // A cancelled download skips straight to restoring the download page link.
            if (!e.Cancelled)
            {
                Exception ex = e.Error;
                if (ex == null)
                {
                    // we have the new version, run it with the original arguments
                    try
                    {
                        LatestVersion.Text = "updating...";

                        ProcessStartInfo psi = new ProcessStartInfo(_downloadDestination);
                        // Runs the downloaded file with /update, then the quoted path of this
                        // executable, then each startup argument quoted. Example: path
                        // C:\v\viewer.exe with argument a.lfp gives /update "C:\v\viewer.exe"
                        // "a.lfp".
                        psi.Arguments = "/update \"" + _thisPath + "\" " + string.Join(" ", App.Current.StartupArguments.Select((a) => "\"" + a + "\""));

                        // Elevation is asked for only when the thumbnail handler is registered and
                        // this process is not elevated. Yes adds the runas verb, No starts the
                        // updater unelevated, and Cancel deletes the download and jumps to Exit.
                        if (ThumbnailHandler.IsRegistered && IsElevationRequired)
                        {
                            // require re-elevation
                            MessageBoxResult elevated = MessageBox.Show(this, "Updating the shell integration requires administrator rights. Elevate?", "Latest version", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                            if (elevated == MessageBoxResult.Yes)
                            {
                                psi.Verb = "runas";
                            }
                            else if (elevated == MessageBoxResult.No)
                            {
                                // no elevation, shell integration will remain enabled but will no longer work until the viewer is updated again
                            }
                            else
                            {
                                // canceled everything
                                CleanUpDownload();
                                goto Exit;
                            }
                        }

                        Process.Start(psi);
                        // The application shuts down once the updater has started; a failure from
                        // either call deletes the download and is treated as an update error.
                        App.Current.Shutdown();
                    }
                    catch (Exception exx)
                    {
                        ex = exx;
                        CleanUpDownload();
                    }
                }

                // Any error, whether from the download or from launching, offers to open the
                // download page instead.
                if (ex != null &&
                    MessageBox.Show(this, "The update could not be completed. Visit the download page in browser?", "Latest version", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                {
                    OpenDownloadPage(sender, e);
                }
            }

        Exit:
            Hyperlink link = new Hyperlink(new Run("download page"));
            link.Click += OpenDownloadPage;

            LatestVersion.Inlines.Clear();
            LatestVersion.Inlines.Add(link);
        }

        private void CleanUpDownload()
        {
            try
            {
                // A failure to delete is ignored, and the file may stay in the temp folder.
                File.Delete(_downloadDestination);
            }
            catch { }
        }

        private string GenerateDestinationPath()
        {
            string destination = Path.Combine(Path.GetTempPath(), "LytroCompatibleViewer.exe");
            // Reuses the fixed temp name when it is absent or can be deleted. Otherwise it tries
            // that name prefixed with 0., then 1. and so on, deleting each existing file in turn,
            // until one is free or deletable.
            for (int i = 0; File.Exists(destination); i++)
            {
                // try to delete first
                try
                {
                    File.Delete(destination);
                }
                catch
                {
                    // generate new path
                    destination = Path.Combine(Path.GetTempPath(), i + ".LytroCompatibleViewer.exe");
                    continue;
                }

                break;
            }

            return destination;
        }

        private void OpenDownloadPage(object sender, EventArgs e)
        {
            try
            {
                // Opens the URL with the shell's default handler; any failure is ignored.
                Process.Start(DownloadPageUrl);
            }
            catch { }
        }

        private async void OnFeedbackShared(object sender, RoutedEventArgs e)
        {
            _feedbackClient = new WebClient();
            _feedbackClient.Encoding = System.Text.Encoding.UTF8;

            // Inputs stay disabled while the upload runs, so the text cannot change and the button
            // cannot be pressed again.
            FeedbackShare.IsEnabled = FeedbackFrom.IsEnabled = FeedbackBody.IsEnabled = false;
            try
            {
                // add details
                var body = new StringBuilder(FeedbackBody.Text);
                // Two blank lines separate the user's text from the appended OS version line.
                body.AppendLine();
                body.AppendLine();
                body.AppendFormat("OSVersion: {0}", Environment.OSVersion);

                // The sender text is escaped into the query string, and the body is posted as
                // UTF-8 text.
                await _feedbackClient.UploadStringTaskAsync(new Uri("http://optics.example/Lytro/Feedback.ashx?from=" + Uri.EscapeDataString(FeedbackFrom.Text)), body.ToString());
                MessageBox.Show("Thank you!", "Feedback", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                FeedbackBody.Text = string.Empty;
            }
            catch (InvalidOperationException)
            {
                // Returns without re-enabling the inputs.
                return;
            }
            catch
            {
                MessageBox.Show(this, "Unfortunately nobody is listening now, sorry. Try again later.", "Feedback", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Reached after success or after a reported failure; the InvalidOperationException
            // path does not get here.
            FeedbackShare.IsEnabled = FeedbackFrom.IsEnabled = FeedbackBody.IsEnabled = true;
        }

        private void OnIntegrationClicked(object sender, RoutedEventArgs e)
        {
            string target = null;
            try
            {
                // RegAsm.exe is looked for in the directory of the runtime running this process; a
                // lookup failure leaves target null.
                target = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");
            }
            catch { }

            if (target == null || !File.Exists(target))
            {
                MessageBox.Show("Failed to find the registration tool." + Environment.NewLine + Environment.NewLine + (_isRegistering ? "You can still register manually using regasm.exe pathtotheviewer.exe /codebase" : "You can still unregister manually using regasm.exe pathtotheviewer.exe /unregister"),
                                "Shell integration",
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);

                return;
            }

            string viewer = App.GetShellIntegrationPath(true);
            if (_isRegistering)
            {
                // copy the current file to viewer's app dir
                try
                {
                    // When enabling, the running executable overwrites the copy at the integration
                    // path before registration.
                    File.Copy(_thisPath, viewer, true);
                }
                catch
                {
                    // A copy that cannot be overwritten is reported. An unelevated process only
                    // suggests a restart or running as administrator; an elevated one also
                    // schedules the file for deletion at restart.
                    if (IsElevationRequired)
                    {
                        MessageBox.Show(this, "The shell integration was previously disabled but it is still in use. Try restarting the computer. If it does not help, run the viewer as an administrator.", "Shell integration", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        Interop.DeleteFileOnRestart(viewer);

                        MessageBox.Show(this, "The shell integration is still in use but was marked for deletion. Restart the computer and try again.", "Shell integration", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    
                    // Registration is not attempted after a failed copy.
                    return;
                }
            }

            ProcessStartInfo psi = new ProcessStartInfo(target);
            // RegAsm gets the quoted integration path followed by /codebase to register or
            // /unregister to remove.
            psi.Arguments = "\"" + viewer + "\" " + (_isRegistering ? "/codebase" : "/unregister");
            // The runas verb requests elevation only when this process is not already elevated.
            if (IsElevationRequired)
                psi.Verb = "runas";

            IntegrationButton.IsEnabled = false;
            _regAsmProcess = new Process();
            _regAsmProcess.StartInfo = psi;
            // Required for Exited to be raised; the button stays disabled until that handler runs.
            _regAsmProcess.EnableRaisingEvents = true;
            _regAsmProcess.Exited += OnRegAsmExited;

            try
            {
                _regAsmProcess.Start();
            }
            catch (Exception x)
            {
                // A failure to start passes the exception as sender, which OnRegAsmExited treats
                // as a failed run.
                OnRegAsmExited(x, e); // reuse code
            }
        }

        private void OnAssociationClicked(object sender, RoutedEventArgs e)
        {
            if (_isAssociating)
                FileTypeHandler.Register();
            else
                FileTypeHandler.Unregister();

            // Tells the shell the associations changed, then relabels the button for the new
            // state.
            Interop.NotifyFileAssociationChanged();
            InvalidateAssociation();
        }

        private void OnRegAsmExited(object sender, EventArgs e)
        {
            // this can be executed from a different thread on purpose!
            if (!this.Dispatcher.InvokeSafely(MethodBase.GetCurrentMethod(), this, sender, e))
                return;

            // An exception sender means the process never started, so ExitCode is not read;
            // otherwise a nonzero exit code counts as failure.
            if (sender is Exception || _regAsmProcess.ExitCode != 0)
            {
                MessageBox.Show(this,
                                string.Format((_isRegistering ? "Shell integration could not be enabled.{0}{0}For advanced error information, try registering manually using regasm.exe pathtotheviewer.exe /codebase" : "Shell integration could not be disabled.{0}{0}For advanced error information, try unregistering manually using regasm.exe pathtotheviewer.exe /unregister"), Environment.NewLine),
                                "Shell integration",
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);

                if (_isRegistering)
                {
                    // After a failed registration the copied executable is deleted, ignoring
                    // errors.
                    try
                    {
                        File.Delete(App.GetShellIntegrationPath(false));
                    }
                    catch { }
                }
            }
            else
            {
                Interop.NotifyFileAssociationChanged();
                MessageBox.Show(this,
                                _isRegistering ? "Shell integration was successful." : "Shell integration removed successfully. Restart is needed to finish the removal.",
                                "Shell integration",
                                MessageBoxButton.OK,
                                MessageBoxImage.Information);
            }

            // Re-enabling comes before InvalidateRegistration so that a pending restart or a
            // foreign security zone can disable the button again.
            IntegrationButton.IsEnabled = true;
            InvalidateRegistration();
        }

        private void InvalidateRegistration()
        {
            // The button offers the opposite of the current registration state.
            _isRegistering = !ThumbnailHandler.IsRegistered;
            IntegrationLabel.Content = _isRegistering ? "_Enable" : "_Disable";
            // When the handler is not registered but the integration file still exists, removal is
            // waiting for a restart and the button is disabled.
            if (_isRegistering && File.Exists(App.GetShellIntegrationPath(false)))
            {
                IntegrationButton.IsEnabled = false;
                IntegrationLabel.Content = "Restart is pending.";
            }

            // Outside the local computer zone the button is disabled whatever the registration
            // state, and this label replaces the restart label.
            if (App.CurrentZone != System.Security.SecurityZone.MyComputer)
            {
                IntegrationButton.IsEnabled = false;
                IntegrationLabel.Content = "Change security zone.";
            }
        }

        private void InvalidateAssociation()
        {
            _isAssociating = !FileTypeHandler.IsRegistered;
            AssociationButton.Content = _isAssociating ? "E_nable" : "D_isable";
        }

        private void OnKeyDownPreview(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog from anywhere in the window.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.Close();
            }
        }
    }
}
