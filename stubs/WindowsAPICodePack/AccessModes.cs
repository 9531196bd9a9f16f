// Stub of the Windows API Code Pack's AccessModes (Microsoft.WindowsAPICodePack.ShellExtensions.Interop), which no
// package registry serves: the STGM access bits that the shell passes to a handler's Initialize.
using System;

namespace Microsoft.WindowsAPICodePack.ShellExtensions.Interop
{
    /// <summary>
    ///   STGM access modes.
    /// </summary>
    [Flags]
    public enum AccessModes
    {
        /// <summary>STGM_READ.</summary>
        Read = 0x0,

        /// <summary>STGM_WRITE.</summary>
        Write = 0x1,

        /// <summary>STGM_READWRITE.</summary>
        ReadWrite = 0x2,
    }
}
