/*
 * Starts the WPF application and runs a self-update handshake between two copies of the
 * executable. A copy started with "/update <destination>" copies its own file over the destination
 * and launches that copy. Unless a thumbnail handler is registered, it passes "/updatedby <its own
 * path>", and the launched copy then deletes the updater file on a background thread. Pending
 * settings upgrades run at each startup, and helpers report elevation, the cached security zone
 * and the shell integration path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Policy;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using BrameTix.TheViewer;

namespace LytroCompatibleViewer {
	public partial class App : Application {

		#region Initialization

		public const string Title = "LYTRO™ Compatible Viewer";
		public const string ExecutableName = "LytroCompatibleViewer.exe";

		/// <summary>
		/// The first failure plus three retries makes four attempts, with waits of 1000, 2000 and
		/// 4000 ms between them, because the delay doubles each time.
		/// </summary>
		const int UpdateAttempts = 3;
		const int UpdateAttemptTimeout = 1000;

		[STAThread]
		static void Main() {
			var app = new App();
			app.InitializeComponent();
			app.Run();
		}
		#endregion

		#region Properties
		public static new App Current {
			get {
				return (App)Application.Current;
			}
		}

		public string[] StartupArguments {
			get {
				return _startupArguments;
			}
		}
		string[] _startupArguments;

		public static bool IsElevated {
			get {
				var identity = WindowsIdentity.GetCurrent();
				var principal = new WindowsPrincipal(identity);
				return principal.IsInRole(WindowsBuiltInRole.Administrator);
			}
		}

		/// <summary>
		/// Read once and cached; when the assembly evidence has no Zone, the value is NoZone.
		/// </summary>
		public static SecurityZone CurrentZone { get {
				if (!_currentZone.HasValue) {
					var zone = typeof(App).Assembly.Evidence.OfType<Zone>().FirstOrDefault();
					if (zone == null) {
						_currentZone = SecurityZone.NoZone;
					} else {
						_currentZone = zone.SecurityZone;
					}
				}
				return _currentZone ?? SecurityZone.NoZone;
			}
		}
		static SecurityZone? _currentZone;
		#endregion

		#region Methods
		#region Startup

		/// <summary>
		/// A switch pair needs at least two arguments with the first starting with "/". Both are
		/// consumed, even for an unknown switch, so "/update C:\v.exe a b" leaves StartupArguments
		/// as {a, b}.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e) {
			var arguments = e.Args;
			if (arguments != null && arguments.Length > 1 && arguments[0] != null
				&& arguments[0].StartsWith("/")) {
				var argument = arguments[0];
				var argumentValue = arguments[1];
				_startupArguments = new string[(arguments.Length - 2)];
				Array.Copy(arguments, 2, _startupArguments, 0, _startupArguments.Length);
				if (string.Equals(argument, "/update", StringComparison.OrdinalIgnoreCase)) {
					UpdateWithMe(argumentValue);
					Shutdown();
					return;

				} else if (string.Equals(argument, "/updatedby", StringComparison.OrdinalIgnoreCase)) {
					// Deletion runs on its own thread so that the retry sleeps do not delay
					// startup.
					new Thread(UpdatedByMe).Start(argumentValue);

				}
			}
			if (_startupArguments == null) {
				_startupArguments = arguments ?? new string[0];
			}
			// Upgrade failures are swallowed, so startup continues with the current settings.
			try {
				if (AppSettings.Default.SettingsUpdatePending) {
					AppSettings.Default.Upgrade();
					ComponentSettings.Default.Upgrade();
					AppSettings.Default.SettingsUpdatePending = false;
				}
			} catch { }
			base.OnStartup(e);
		}

		#region Updates

		void UpdateWithMe(string destination) {
			if (destination == null) {
				return;
			}
			// Only a file-based code base can be copied; anything else ends the update without
			// launching.
			var uri = new Uri(typeof(App).Assembly.CodeBase);
			if (!uri.IsFile) {
				return;
			}
			var attempts = 0;
			var timeout = UpdateAttemptTimeout;
			while (true) {
				try {
					File.Copy(uri.LocalPath, destination, true);
					break;
				} catch (Exception x) when (x is IOException || x is UnauthorizedAccessException) {
					if (attempts++ < UpdateAttempts) {
						Thread.Sleep(timeout);
						timeout *= 2;
						continue;
					}

					// Once retries are spent, OK resets the counters and starts another retry
					// round. Cancel returns without launching the destination.
					if (MessageBox.Show("Please close the viewer application so that it can be updated.",
						Title, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel) {
						return;
					}

					attempts = 0;
					timeout = UpdateAttemptTimeout;
				}
			}
			// Each remaining argument is wrapped in quotes so that spaces survive the relaunch.
			var arguments = string.Join(" ", StartupArguments.Select(a => "\"" + a + "\""));
			if (ThumbnailHandler.IsRegistered) {
				if (IsElevated) {
					Interop.MoveFileOnRestart(uri.LocalPath, GetShellIntegrationPath(true));
				} else {
					MessageBox.Show("Missing privileges to update the shell integration, you will need to re-enable it explicitly.",
						Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}

			} else {
				// Only in this branch is the new copy told which file to delete.
				arguments = "/updatedby \"" + uri.LocalPath + "\" " + arguments;
			}
			Process.Start(destination, arguments);
		}

		static void UpdatedByMe(object source) {
			if (source == null) {
				return;
			}
			var updaterPath = (string)source;
			var attempts = 0;
			var timeout = UpdateAttemptTimeout;
			while (true) {
				try {
					File.Delete(updaterPath);
					break;
				} catch (Exception x) when (x is IOException || x is UnauthorizedAccessException) {
					if (attempts++ < UpdateAttempts) {
						Thread.Sleep(timeout);
						timeout *= 2;
						continue;
					}
					// After the last retry the updater file is left in place without any error.
					break;
				}
			}
		}
		#endregion

		/// <summary>
		/// The folder is created only when ensureExists is true; otherwise the path is returned
		/// even if it is missing.
		/// </summary>
		public static string GetShellIntegrationPath(bool ensureExists = false) {
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"LytroCompatibleViewer");
			if (ensureExists) {
				if (!Directory.Exists(path)) {
					Directory.CreateDirectory(path);
				}
			}
			return Path.Combine(path, ExecutableName);
		}
		#endregion
		#endregion
	}
}
