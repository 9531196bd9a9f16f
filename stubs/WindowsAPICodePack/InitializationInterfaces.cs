// Stub of the Windows API Code Pack's IInitializeWithStream and IInitializeWithFile
// (Microsoft.WindowsAPICodePack.ShellExtensions.Interop), which no package registry serves: the COM interfaces by
// which the shell hands a file to a handler, with their IIDs; Initialize returns the HRESULT.
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.WindowsAPICodePack.ShellExtensions.Interop
{
    /// <summary>
    ///   Initializes a handler with a stream (IInitializeWithStream).
    /// </summary>
    [ComImport, Guid("B824B49D-22AC-4161-AC8A-9916E8FA3F7F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInitializeWithStream
    {
        [PreserveSig]
        uint Initialize(IStream stream, AccessModes fileMode);
    }

    /// <summary>
    ///   Initializes a handler with a file path (IInitializeWithFile).
    /// </summary>
    [ComImport, Guid("B7D14566-0509-4CCE-A71F-0A554233BD9B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInitializeWithFile
    {
        [PreserveSig]
        uint Initialize([MarshalAs(UnmanagedType.LPWStr)] string filePath, AccessModes fileMode);
    }
}
