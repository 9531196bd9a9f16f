using System;
using System.Globalization;
using System.Security;
using Microsoft.Win32;


namespace ELTADEX.DravaRel.Win32
{
    /// <summary>
    ///   Provides helper methods for the Windows registry.
    /// </summary>
    public static class RegistryEx
    {
        /// <summary>
        ///   The path of the classes key under HKEY_CURRENT_USER and HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string ClassesPath = @"Software\Classes";


        #region Public methods

        /// <summary>
        ///   Retrieves a registry value converted to the specified type.
        /// </summary>
        /// <typeparam name="T">
        ///   The type of the returned value.
        /// </typeparam>
        /// <param name="key">
        ///   The registry key that holds the value.
        /// </param>
        /// <param name="name">
        ///   The name of the value, or <c>null</c> for the key’s default value.
        /// </param>
        /// <param name="defaultValue">
        ///   The value returned when the registry value does not exist.
        /// </param>
        /// <param name="options">
        ///   Specifies how the value is retrieved.
        /// </param>
        /// <returns>
        ///   The stored value converted to <typeparamref name="T"/>, or
        ///   <paramref name="defaultValue"/> if there is no such value.
        /// </returns>
        /// <exception cref="InvalidCastException">
        ///   The stored value cannot be converted to <typeparamref name="T"/>.
        /// </exception>
        /// <exception cref="FormatException">
        ///   The stored string does not represent a <typeparamref name="T"/>.
        /// </exception>
        public static T GetValue<T>(RegistryKey key, string name, T defaultValue, RegistryValueOptions options)
        {
            object value = key.GetValue(name, null, options);
            if (value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }

            // A DWORD is read as an int and a QWORD as a long; other types are converted.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }


        /// <summary>
        ///   Returns the registry value kind under which the specified value is stored.
        /// </summary>
        /// <param name="value">
        ///   The value to store.
        /// </param>
        /// <returns>
        ///   <see cref="RegistryValueKind.DWord"/> for an <see cref="int"/>,
        ///   <see cref="RegistryValueKind.QWord"/> for a <see cref="long"/>, and
        ///   <see cref="RegistryValueKind.String"/> for any other value.
        /// </returns>
        public static RegistryValueKind CalculateValueKind(object value)
        {
            if (value is int)
            {
                return RegistryValueKind.DWord;
            }
            if (value is long)
            {
                return RegistryValueKind.QWord;
            }

            return RegistryValueKind.String;
        }


        /// <summary>
        ///   Opens the …\Software\Classes key of the specified scope.
        /// </summary>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKEY_CURRENT_USER
        ///   or of HKEY_LOCAL_MACHINE.  With <see cref="RegistryScope.Auto"/>, a key opened
        ///   for reading is HKEY_CLASSES_ROOT, which checks under HKEY_CURRENT_USER first
        ///   before falling back on HKEY_LOCAL_MACHINE; a key opened for writing is the
        ///   one of HKEY_LOCAL_MACHINE if the user may write to it, and the one of
        ///   HKEY_CURRENT_USER otherwise.
        /// </param>
        /// <param name="writable">
        ///   <c>true</c> to open the key for writing.
        /// </param>
        /// <returns>
        ///   The opened registry key.
        /// </returns>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to open the registry key.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="scope"/> is not a <see cref="RegistryScope"/> value.
        /// </exception>
        public static RegistryKey GetScopedClassesRoot(RegistryScope scope, bool writable)
        {
            switch (scope)
            {
                case RegistryScope.User:
                    return Registry.CurrentUser.OpenSubKey(ClassesPath, writable);

                case RegistryScope.System:
                    return Registry.LocalMachine.OpenSubKey(ClassesPath, writable);

                case RegistryScope.Auto:
                    if (!writable)
                    {
                        return Registry.ClassesRoot;
                    }
                    try
                    {
                        return Registry.LocalMachine.OpenSubKey(ClassesPath, true);
                    }
                    catch (SecurityException)
                    {
                        return Registry.CurrentUser.OpenSubKey(ClassesPath, true);
                    }

                default:
                    throw new ArgumentOutOfRangeException("scope");
            }
        }


        /// <summary>
        ///   Checks whether a registry key contains the specified subkey.
        /// </summary>
        /// <param name="key">
        ///   The parent registry key, or <c>null</c>.
        /// </param>
        /// <param name="name">
        ///   The name of the subkey, or <c>null</c>.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the subkey exists, <c>false</c> otherwise or if
        ///   <paramref name="key"/> or <paramref name="name"/> is <c>null</c> or empty.
        /// </returns>
        public static bool ContainsSubkey(RegistryKey key, string name)
        {
            if (key == null || String.IsNullOrEmpty(name))
            {
                return false;
            }

            using (RegistryKey subkey = key.OpenSubKey(name))
            {
                return (subkey != null);
            }
        }

        #endregion
    }
}
