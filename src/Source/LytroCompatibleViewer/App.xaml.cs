/*
 * Starts the WPF viewer, or handles a leading slash command that maintains the viewer's own
 * executable and its RegAsm registration. With "/update <destination>", the running copy drops any
 * shell registration, frees the destination through the restart manager, and copies itself over
 * the destination. It then registers again and launches the destination with "/updatedby <its own
 * path>" plus the passthrough arguments. The launched copy deletes the old executable on a
 * separate thread while it runs normally. A copy counts as shell integration when its path lies
 * under Program Files. Copying and deleting both retry with a doubling delay.
 */
namespace BrameTix.TheViewer
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Security.Policy;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows;

    public partial class App
    {
        public const string Title = "LYTRO™ Compatible Viewer";
        public const string ExecutableName = "LytroCompatibleViewer.exe";
        /// <summary>
        /// Retries after the first failure: with 3 there are four attempts in all, with waits of
        /// 1000, 2000 and 4000 ms between them.
        /// </summary>
        const int UpdateAttempts = 3;
        const int UpdateAttemptTimeout = 1000;
        static string _executablePath;
        CommandLine _commandLine;

        [STAThread]
        static void Main()
        {
            // Passing true closes the splash screen automatically once the application has
            // finished loading.
            var splash = new SplashScreen("Resources/Splash.png");
            splash.Show(true);

            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

        public static App Current { get { return (App)Application.Current; } }

        public static string ExecutablePath
        {
            get
            {
                if (_executablePath == null)
                {
                    // A '#' in the path is parsed as a URI fragment, so the unescaped fragment is
                    // appended to restore it. A code base that is not a file gives null, and null
                    // is not cached, so the check repeats on each read.
                    var uri = new Uri(typeof(App).Assembly.CodeBase);
                    if (!uri.IsFile) return null;
                    _executablePath = uri.LocalPath + Uri.UnescapeDataString(uri.Fragment);
                }

                return _executablePath;
            }
        }

        /// <summary>
        /// Holds the arguments left after the command and its parameter.
        /// </summary>
        public string[] StartupArguments { get { return _commandLine.Passthrough; } }

        protected override void OnStartup(StartupEventArgs e)
        {
            _commandLine = new CommandLine(e.Args);

            // Each maintenance command sets the exit code and returns before base.OnStartup, so
            // the Startup event is never raised for it.
            switch (_commandLine.Command)
            {
                case "/update":
                    UpdateWithMe(_commandLine.Parameter);
                    this.Shutdown();
                    return;

                case "/updatedby":
                    // A thread starts in the foreground by default, so the process does not end
                    // until the deletion retries finish.
                    new Thread(UpdatedByMe).Start(_commandLine.Parameter);
                    break;

                case "/register":
                    try
                    {
                        Environment.ExitCode = Reregister();
                    }
                    catch (Win32Exception ex)
                    {
                        // Failures while starting RegAsm, such as a declined elevation prompt,
                        // surface here. Other errors give -2, which stays distinct from the -1
                        // that Reregister returns for a failed copy.
                        Environment.ExitCode = ex.HResult;
                    }
                    catch
                    {
                        Environment.ExitCode = -2;
                    }
                    this.Shutdown();
                    return;

                case "/unregister":
                    try
                    {
                        Environment.ExitCode = Unregister(_commandLine.Parameter);
                    }
                    catch (Win32Exception ex)
                    {
                        Environment.ExitCode = ex.HResult;
                    }
                    catch
                    {
                        Environment.ExitCode = -2;
                    }
                    this.Shutdown();
                    return;
            }

            base.OnStartup(e);
        }

        void UpdateWithMe(string destination)
        {
            if (destination == null) return;
            var exe = ExecutablePath; if (exe == null) return;

            // Read before unregistering, so registration is restored only if it was present.
            var isRegistered = ShellIntegration.IsRegistered;

            if (isRegistered)
            {
                try
                {
                    // Unregister failures are ignored so that the copy still goes ahead.
                    Unregister(destination);
                    ShellIntegration.Unregister();
                }
                catch { }
            }

            var copied = true;
            using (var rm = new RestartManager())
            {
                var forceShutdown = false;

                rm.RegisterFiles(new[] { destination });
                // If a process holds the destination, it is forced down to free the file and
                // restarted after the copy.
                if (rm.IsShutdownRequired) { rm.Shutdown(RestartManager.ShutdownOptions.ForceShutdown); forceShutdown = true; }
                // A destination under Program Files is not copied here; Reregister below copies
                // into the versioned folder only if the file is missing there.
                if (!IsShellIntegrationPath(destination))
                    copied = CopyMe(destination);
                if (forceShutdown) rm.Restart();
            }

            // Each passthrough argument is quoted. For example, own path C:\v\a.exe with
            // passthrough x y gives: /updatedby "C:\v\a.exe" "x" "y".
            var args = "/updatedby \"" + exe + "\" " + string.Join(" ", StartupArguments.Select(a => "\"" + a + "\""));

            if (isRegistered)
            {
                try
                {
                    Reregister();
                }
                catch { }
            }

            // copied is false only when the user cancelled in CopyMe, and then nothing is
            // launched.
            if (!copied) return;
            if (IsShellIntegrationPath(destination))
                Process.Start(GetShellIntegrationPath(), args);
            else
                Process.Start(destination, args);
        }

        /// <summary>
        /// Returns false only on user cancel. When the running copy is itself under Program Files,
        /// it gives up silently after the retries and reports success. After the user confirms with
        /// OK, the counter and delay reset for another full round.
        /// </summary>
        static bool CopyMe(string destination)
        {
            var timeout = UpdateAttemptTimeout;
            for (var count = 0; ; )
                try
                {
                    File.Copy(ExecutablePath, destination, true);
                    break;
                }
                catch
                {
                    if (count++ < UpdateAttempts)
                    {
                        Thread.Sleep(timeout);
                        timeout *= 2;
                        continue;
                    }

                    if (IsShellIntegration) return true;

                    if (MessageBox.Show(
                        "Please close the viewer application so that it can be updated.",
                        App.Title, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                        return false;

                    count = 0;
                    timeout = UpdateAttemptTimeout;
                }

            return true;
        }

        /// <summary>
        /// Runs RegAsm from the current runtime's directory against the given path, or this
        /// executable by default. It asks for elevation through "runas" when not an administrator,
        /// waits for RegAsm, and returns its exit code.
        /// </summary>
        internal static int Unregister(string destination = null)
        {
            if (destination == null) destination = ExecutablePath;

            var regasm = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");

            var p = new Process();
            p.StartInfo = new ProcessStartInfo(regasm, @"""" + destination + @""" /unregister");
            if (!IsElevated) p.StartInfo.Verb = "runas";
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }

        static int Reregister()
        {
            // The copy into Program Files is made without elevation, so it can fail for a user
            // without write rights there.
            var destination = GetShellIntegrationPath(true);
            if (!File.Exists(destination))
            {
                try
                {
                    File.Copy(ExecutablePath, destination, true);
                }
                catch
                {
                    MessageBox.Show("Missing privileges to update the shell integration, you will need to re-enable it explicitly.",
                        App.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return -1;
                }
            }

            var regasm = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");

            var p = new Process();
            // /codebase registers the assembly at the versioned copy's location.
            p.StartInfo = new ProcessStartInfo(regasm, @"""" + destination + @""" /codebase");
            if (!IsElevated) p.StartInfo.Verb = "runas";
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }

        /// <summary>
        /// Takes an object to match the thread start signature. It follows the same retry schedule
        /// as CopyMe, but gives up silently after the fourth failure.
        /// </summary>
        static void UpdatedByMe(object source)
        {
            if (source == null) return;

            var location = (string)source;

            var timeout = UpdateAttemptTimeout;
            for (var count = 0; ; )
                try
                {
                    File.Delete(location);
                    break;
                }
                catch
                {
                    if (count++ < UpdateAttempts)
                    {
                        Thread.Sleep(timeout);
                        timeout *= 2;
                        continue;
                    }

                    break;
                }
        }

        public static string GetShellIntegrationPath(bool ensureExists = false, Version version = null)
        {
            if (version == null) version = typeof(App).Assembly.GetName().Version;
            var parent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "BrameTix", "The Viewer", version.ToString());

            if (ensureExists && !Directory.Exists(parent)) Directory.CreateDirectory(parent);

            return Path.Combine(parent, ExecutableName);
        }

        public static bool IsElevated
        {
            get
            {
                var identity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(identity);

                // Under UAC a filtered token is not in the Administrators role, so RegAsm is then
                // started with elevation.
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        static SecurityZone? _currentZone;
        public static SecurityZone CurrentZone
        {
            get
            {
                // The zone is read from the assembly's evidence once and cached. When there is no
                // Zone evidence, it is NoZone.
                if (!_currentZone.HasValue)
                {
                    var zone = typeof(App).Assembly.Evidence.OfType<Zone>().FirstOrDefault();
                    if (zone == null) _currentZone = SecurityZone.NoZone;
                    else _currentZone = zone.SecurityZone;
                }

                return _currentZone ?? SecurityZone.NoZone;
            }
        }

        public static bool IsShellIntegration { get { return IsShellIntegrationPath(ExecutablePath); } }
        static bool IsShellIntegrationPath(string path)
        {
            if (path == null) return false;

            // A case-insensitive prefix match, so any path under Program Files counts, not only
            // the versioned folder.
            return path.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringComparison.OrdinalIgnoreCase);
        }

        class CommandLine
        {
            internal readonly string Command, Parameter;
            internal readonly string[] Passthrough;

            internal CommandLine(string[] args)
            {
                if (args == null) return;

                var i = 0;

                // Only a first argument beginning with "/" becomes the command. The next argument
                // becomes its parameter unless it also begins with "/". For example, ["/update",
                // "C:\x.exe", "a"] gives Parameter C:\x.exe and Passthrough ["a"], while ["a"]
                // gives no command. Null arguments leave every field null.
                if (args.Length > 0 && args[0] != null && args[0].StartsWith("/"))
                {
                    Command = args[i++];
                    if (args.Length > 1 && args[1] != null && !args[1].StartsWith("/"))
                        Parameter = args[i++];
                }

                Passthrough = new string[args.Length - i];
                Array.Copy(args, i, Passthrough, 0, Passthrough.Length);
            }
        }
    }
}
