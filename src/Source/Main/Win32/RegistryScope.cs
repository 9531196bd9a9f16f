namespace ELTADEX.DravaRel.Win32
{
    /// <summary>
    ///   Specifies which …\Software\Classes registry key is accessed.
    /// </summary>
    public enum RegistryScope
    {
        /// <summary>
        ///   The key is chosen by the operation: reading checks HKEY_CURRENT_USER first
        ///   before falling back on HKEY_LOCAL_MACHINE, writing uses HKEY_LOCAL_MACHINE
        ///   when it can be written to, and HKEY_CURRENT_USER otherwise.
        /// </summary>
        Auto = 0,

        /// <summary>
        ///   The key of the current user, HKEY_CURRENT_USER\Software\Classes.
        /// </summary>
        User,

        /// <summary>
        ///   The key of all users, HKEY_LOCAL_MACHINE\Software\Classes.
        /// </summary>
        System,
    }
}
