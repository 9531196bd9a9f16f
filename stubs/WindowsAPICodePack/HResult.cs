// Stub of the Windows API Code Pack's HResult (MS.WindowsAPICodePack.Internal), which no package registry serves:
// the COM result codes that PropertyHandler and ThumbnailHandler return, with their Windows values.
namespace MS.WindowsAPICodePack.Internal
{
    /// <summary>
    ///   COM result codes (HRESULT).
    /// </summary>
    public enum HResult
    {
        /// <summary>S_OK.</summary>
        Ok = 0x00000000,

        /// <summary>E_FAIL.</summary>
        Fail = unchecked((int)0x80004005),

        /// <summary>E_INVALIDARG.</summary>
        InvalidArguments = unchecked((int)0x80070057),

        /// <summary>E_ACCESSDENIED.</summary>
        AccessDenied = unchecked((int)0x80070005),
    }
}
