/*
 * Wraps two Win32 calls. MoveFileEx schedules a file to be replaced or deleted at the next
 * restart, and SHChangeNotify tells the shell that file associations changed. The restart helpers
 * return MoveFileEx's success flag. On false, SetLastError makes the cause readable through
 * Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace LytroCompatibleViewer
{
    public static class Interop
    {
        private const int MOVEFILE_REPLACE_EXISTING = 0x1;
        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0x0;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        public static bool MoveFileOnRestart(string source, string destination)
        {
            // REPLACE_EXISTING lets the delayed move overwrite a file already at the destination.
            return MoveFileEx(source, destination, MOVEFILE_REPLACE_EXISTING | MOVEFILE_DELAY_UNTIL_REBOOT);
        }

        public static bool DeleteFileOnRestart(string path)
        {
            // a null destination deletes the file at restart
            return MoveFileEx(path, null, MOVEFILE_DELAY_UNTIL_REBOOT);
        }

        public static void NotifyFileAssociationChanged()
        {
            // Both item pointers are zero because an association change concerns no particular
            // item.
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
