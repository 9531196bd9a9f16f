/*
 * Manages the current user's association of .lfp files with the running executable. Register and
 * Unregister hand the work to FileType with user scope, and Register overwrites any existing
 * association. IsRegistered checks more than FileType does. It reads the ProgID from the extension
 * key under the user's classes root. It then compares that ProgID's open command, ignoring case,
 * with the command this executable would register, so an association that points at another
 * program or another copy reports false.
 */
using System;
using Microsoft.Win32;
using ELTADEX.DravaRel.Shell;
using ELTADEX.DravaRel.Win32;

namespace LytroCompatibleViewer
{
    public static class FileTypeHandler
    {
        private const string Extension = ".lfp";

        private static string Command
        {
            // Quotes both the executable's local path and the %1 placeholder, so a path with
            // spaces and the opened file each reach the app as one argument.
            get { return "\"" + new Uri(typeof(App).Assembly.CodeBase).LocalPath + "\" \"%1\""; }
        }

        public static bool IsRegistered
        {
            get
            {
                if (!FileType.IsRegistered(Extension, RegistryScope.User))
                    return false;

                using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(RegistryScope.User, false))
                using (RegistryKey extensionKey = classesRoot.OpenSubKey(Extension))
                {
                    // Reads the key's default value without expanding environment names, so the
                    // text compares as it was written.
                    string progID = RegistryEx.GetValue<string>(extensionKey, null, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    if (progID == null)
                        return false;

                    // the association is in place while the ProgID opens the files with this executable
                    using (RegistryKey commandKey = classesRoot.OpenSubKey(progID + @"\shell\open\command"))
                    {
                        if (commandKey == null)
                            return false;

                        string command = RegistryEx.GetValue<string>(commandKey, null, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        return string.Equals(command, Command, StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
        }

        public static void Register()
        {
            FileType.Register(Extension, Command, FileType.RegisterConflictAction.Overwrite, RegistryScope.User);
        }

        public static void Unregister()
        {
            FileType.Unregister(Extension, RegistryScope.User);
        }
    }
}
