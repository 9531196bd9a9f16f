// Stub of the Windows API Code Pack's IThumbnailProvider (Microsoft.WindowsAPICodePack.ShellExtensions.Interop),
// which no package registry serves: the shell's thumbnail COM interface with its IID, and WTS_ALPHATYPE.
using System;
using System.Runtime.InteropServices;
using MS.WindowsAPICodePack.Internal;

namespace Microsoft.WindowsAPICodePack.ShellExtensions.Interop
{
    /// <summary>
    ///   Provides a thumbnail (IThumbnailProvider).
    /// </summary>
    [ComImport, Guid("E357FCCD-A995-4576-B01F-234630154E96"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IThumbnailProvider
    {
        /// <summary>
        ///   Returns an HBITMAP whose longer side is at most <paramref name="squareLength"/>.
        /// </summary>
        [PreserveSig]
        HResult GetThumbnail(uint squareLength, out IntPtr hBitmap, out ThumbnailAlphaType alphaType);
    }

    /// <summary>
    ///   WTS_ALPHATYPE.
    /// </summary>
    public enum ThumbnailAlphaType
    {
        /// <summary>WTSAT_UNKNOWN.</summary>
        Unknown = 0,

        /// <summary>WTSAT_RGB: no alpha channel.</summary>
        NoAlphaChannel = 1,

        /// <summary>WTSAT_ARGB.</summary>
        HasAlphaChannel = 2,
    }
}
