using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using ELTADEX.DravaRel.Win32;


namespace ELTADEX.DravaRel.Shell
{
    /// <summary>
    ///   Represents a registry file type.
    /// </summary>
    public class FileType
    {
        /// <summary>
        ///   The file type extension.
        /// </summary>
        private readonly string _extension;

        /// <summary>
        ///   The default ProgID as a string.
        /// </summary>
        private string _defaultProgID;

        /// <summary>
        ///   The MIME content type.
        /// </summary>
        private string _contentType;

        /// <summary>
        ///   The PerceivedType flag.
        /// </summary>
        private string _perceivedType;

        /// <summary>
        ///   The list of supplementary ProgIDs.
        /// </summary>
        private List<string> _openWithProgIDs;


        #region Static properties and constructors

        /// <summary>
        ///   Initializes a new <see cref="FileType"/> instance.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.
        /// </param>
        public FileType(string extension) : this(extension, string.Empty)
        {
        }


        /// <summary>
        ///   Initializes a new <see cref="FileType"/> instance.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.
        /// </param>
        /// <param name="defaultProgID">
        ///   The default <see cref="ProgramaticIdentifier"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="defaultProgID"/> is <c>null</c>.
        /// </exception>
        public FileType(string extension, ProgramaticIdentifier defaultProgID)
            : this(extension, string.Empty)
        {
            // The chained constructor has already validated the extension and stored an empty
            // default ProgID, so a null extension is reported before a null defaultProgID.
            if (defaultProgID == null)
            {
                throw new ArgumentNullException("defaultProgID");
            }

            // Only the ProgID name is kept; later changes to the identifier object are not seen by
            // this file type.
            _defaultProgID = defaultProgID.ProgID;
        }


        /// <summary>
        ///   Initializes a new <see cref="FileType"/> instance.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.
        /// </param>
        /// <param name="defaultProgID">
        ///   The default ProgID.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="extension"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   <paramref name="extension"/> is empty.
        /// </exception>
        public FileType(string extension, string defaultProgID)
        {
            // Any non-empty string is accepted as the extension; no leading dot is required or
            // added here.
            if (extension == null)
            {
                throw new ArgumentNullException();
            }
            if (extension == String.Empty)
            {
                throw new ArgumentException("Extension cannot be empty.", "extension");
            }

            _extension = extension;
            // Stored as given, null included. Save deletes the default value only when this is
            // null; any other string, even an empty one, is written.
            _defaultProgID = defaultProgID;
            // Every constructor reaches this one, so the list is never null and Load and Save use
            // it without checks.
            _openWithProgIDs = new List<string>();
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Loads the file type from the registry.
        /// </summary>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKEY_CURRENT_USER
        ///   or of HKEY_LOCAL_MACHINE.  The value <see cref="RegistryScope.Auto"/> will make
        ///   the method check under HKEY_CURRENT_USER first before falling back on
        ///   HKEY_LOCAL_MACHINE.
        /// </param>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to open a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public void Load(RegistryScope scope = RegistryScope.Auto)
        {
            // Opened read-only; the scoped root is disposed as soon as the overload returns.
            using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(scope, false))
            {
                Load(classesRoot);
            }
        }


        /// <summary>
        ///   Loads the file type from the registry.
        /// </summary>
        /// <param name="classesRoot">
        ///   The parent registry key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="classesRoot"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to open a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public virtual void Load(RegistryKey classesRoot)
        {
            if (classesRoot == null)
            {
                throw new ArgumentNullException("classesRoot");
            }

            // The values are stored in the extension’s subkey; an unregistered extension has none.
            using (RegistryKey extensionKey = classesRoot.OpenSubKey(_extension))
            {
                // An absent extension key resets every field, so values from an earlier Load or
                // from the setters do not survive. The extension itself is kept.
                if (extensionKey == null)
                {
                    _defaultProgID = _contentType = _perceivedType = null;
                    _openWithProgIDs.Clear();
                    return;
                }

                // The default ProgID is stored in the key’s default value.
                _defaultProgID = RegistryEx.GetValue<string>(extensionKey, null, null,
                    RegistryValueOptions.DoNotExpandEnvironmentNames);

                // The content type is stored in the “Content Type” value.
                _contentType = RegistryEx.GetValue<string>(extensionKey, "Content Type", null,
                    RegistryValueOptions.DoNotExpandEnvironmentNames);

                // The perceived type is stored in the “PerceivedType” value.
                _perceivedType = RegistryEx.GetValue<string>(extensionKey, "PerceivedType", null,
                    RegistryValueOptions.DoNotExpandEnvironmentNames);

                // Get all value names in the “OpenWithProgids” subkey.
                _openWithProgIDs.Clear();
                // Save writes "OpenWithProgIds"; registry key names are case-insensitive, so both
                // spellings address the same subkey.
                using (RegistryKey openWithProgIDsKey = extensionKey.OpenSubKey("OpenWithProgids"))
                {
                    if (openWithProgIDsKey != null)
                    {
                        // Only the value names are taken; the value data is ignored. The list was
                        // cleared just above, so earlier entries are not mixed in.
                        _openWithProgIDs.AddRange(openWithProgIDsKey.GetValueNames());
                    }
                }
            }
        }


        /// <summary>
        ///   Saves the file type definition to the specified location in the
        ///   Windows registry.
        /// </summary>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKEY_CURRENT_USER
        ///   or of HKEY_LOCAL_MACHINE.  The value <see cref="RegistryScope.Auto"/> will make
        ///   the method check under HKEY_LOCAL_MACHINE first before falling back on
        ///   HKEY_CURRENT_USER.  To fully share ProgIDs between all applications on the
        ///   computer, use <see cref="RegistryScope.System"/>.
        /// </param>
        /// <param name="onConflict">
        ///   Specifies an action to perform if the file extension already exists in the
        ///   location indicated by <paramref name="scope"/>.
        /// </param>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to modify a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///   <paramref name="onConflict"/> is <see cref="RegisterConflictAction.Throw"/>, and
        ///   the file type was already registered under a different program ID.
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///   <paramref name="onConflict"/> has an unexpected value and is not handled.
        /// </exception>
        public void Save(RegistryScope scope = RegistryScope.User,
            RegisterConflictAction onConflict = RegisterConflictAction.AddToOpenWith)
        {
            // Opened writable because Save creates keys and sets and deletes values.
            using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(scope, true))
            {
                Save(classesRoot, onConflict);
            }
        }


        /// <summary>
        ///   Saves the file type definition to the specified location in the Windows registry.
        /// </summary>
        /// <param name="classesRoot">
        ///   The parent registry key.
        /// </param>
        /// <param name="onConflict">
        ///   Specifies an action to take if an association from the given extension to an
        ///   application already exists.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="classesRoot"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to modify a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///   <paramref name="onConflict"/> is <see cref="RegisterConflictAction.Throw"/>, and
        ///   the file type was already registered under a different program ID.
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///   <paramref name="onConflict"/> has an unexpected value and is not handled.
        /// </exception>
        public virtual void Save(RegistryKey classesRoot, RegisterConflictAction onConflict)
        {
            if (classesRoot == null)
            {
                throw new ArgumentNullException("classesRoot");
            }
            // CreateSubKey opens the key when present and creates it otherwise, so the key exists
            // from here on, including on the Skip and Throw paths.
            using (RegistryKey extensionKey = classesRoot.CreateSubKey(_extension))
            {
                // Check whether a default ProgID is already registered.
                string existingDefaultID = extensionKey.GetValue(null, null,
                    RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                // This is a conflict only when the stored default differs from ours and the stored
                // ProgID has its own key under the same root. Example: stored "txtfile" with a key
                // and ours "txt_auto_file" is a conflict. A stored default naming a ProgID without
                // a key is overwritten without a conflict. The comparison is ordinal and
                // case-sensitive.
                if ((existingDefaultID != _defaultProgID) &&
                    RegistryEx.ContainsSubkey(classesRoot, existingDefaultID))
                {
                    switch (onConflict)
                    {
                        // Continues to the writes below with this instance's values unchanged.
                        case RegisterConflictAction.Overwrite:
                            // nop
                            break;

                        case RegisterConflictAction.Skip:
                            // Returns before any value is written; neither the registry values nor
                            // this instance change.
                            return;

                        // This branch changes the instance: afterwards OpenWithProgIDs and
                        // DefaultProgID match what is written, so a second Save sees no conflict.
                        case RegisterConflictAction.AddToOpenWith:
                            // Keep the existing default ProgID, and add this instance’s
                            // ProgID to the list of OpenWith ProgIDs.
                            if (_defaultProgID != null)
                            {
                                // The list is not checked for duplicates. SetValue with a repeated
                                // name overwrites the same value, so duplicates end up as a single
                                // registry value.
                                _openWithProgIDs.Add(_defaultProgID);
                            }
                            _defaultProgID = existingDefaultID;
                            break;

                        case RegisterConflictAction.Throw:
                            // Thrown before any value is written.
                            throw new InvalidOperationException(
                                String.Format("File type '{0}' is already registered.", _extension));

                        default:
                            // Only reached for an enum value outside the four declared members.
                            throw new NotSupportedException();
                    }
                }

                // Set the default program ID.
                if (_defaultProgID != null)
                {
                    // A string passed without an explicit kind is stored as a REG_SZ value.
                    extensionKey.SetValue(null, _defaultProgID);
                }
                else
                {
                    // Passing false suppresses the exception when the value is absent. Save writes
                    // the full state rather than merging, so a null field removes what the
                    // registry held.
                    extensionKey.DeleteValue(null, false);
                }

                // Set or clear the content-type, if necessary.
                if (_contentType != null)
                {
                    extensionKey.SetValue("Content Type", _contentType, RegistryValueKind.String);
                }
                else
                {
                    // False again means an absent value is not an error.
                    extensionKey.DeleteValue("Content Type", false);
                }

                // Set or clear the perceived type, if necessary.
                if (_perceivedType != null)
                {
                    extensionKey.SetValue("PerceivedType", _perceivedType, RegistryValueKind.String);
                }
                else
                {
                    // Same rule as for the content type: null clears, anything else is written.
                    extensionKey.DeleteValue("PerceivedType", false);
                }

                // Reset the “OpenWithProgIDs”, and set the values specified here.
                extensionKey.DeleteSubKeyTree("OpenWithProgIds", false);
                // An empty list leaves the subkey deleted rather than creating an empty one.
                if (_openWithProgIDs.Count > 0)
                {
                    // The subkey is rebuilt from the list alone, so entries that were read but
                    // later removed from the list disappear.
                    using (RegistryKey openWithProgIDsKey = extensionKey.CreateSubKey("OpenWithProgIds"))
                    {
                        foreach (string progID in _openWithProgIDs)
                        {
                            // An empty binary value named after the ProgID is supposed to tell the system
                            // that it can open the file extension with the referenced ProgID.
                            openWithProgIDsKey.SetValue(progID, new byte[0], RegistryValueKind.Binary);
                        }
                    }
                }
            }
        }


        /// <summary>
        ///   Gets a list of all OpenWith ProgIDs.
        /// </summary>
        public IList<string> OpenWithProgIDs
        {
            get
            {
                // This is the live list, not a copy. Callers' additions and removals are written
                // by the next Save. Load clears and refills this same instance, so held references
                // see the reload.
                return _openWithProgIDs;
            }
        }


        /// <summary>
        ///   Gets the file type extension.
        /// </summary>
        public string Extension
        {
            get
            {
                return _extension;
            }
        }


        /// <summary>
        ///   Gets or sets the default program ID.
        /// </summary>
        public string DefaultProgID
        {
            get
            {
                return _defaultProgID;
            }
            set
            {
                // No validation. Null makes Save delete the default value.
                _defaultProgID = value;
            }
        }


        /// <summary>
        ///   Gets or sets the content-type.
        /// </summary>
        public string ContentType
        {
            get
            {
                return _contentType;
            }
            set
            {
                // Null makes Save delete the "Content Type" value.
                _contentType = value;
            }
        }


        /// <summary>
        ///   Gets or sets the perceived type name.
        /// </summary>
        public string PerceivedType
        {
            get
            {
                return _perceivedType;
            }
            set
            {
                // Null makes Save delete the "PerceivedType" value; the PerceivedTypes constants
                // are not enforced.
                _perceivedType = value;
            }
        }

        #endregion


        #region Static methods

        /// <summary>
        ///   Registers the specified file extension under the current user’s or all users’
        ///   registry key (i.e. HKCU or HKLM), with the given command.  If a program ID of
        ///   the same extension already exists, it will be modified.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.  Must be at least one character, including the beginning
        ///   dot.
        /// </param>
        /// <param name="command">
        ///   The command to run to open a file with the given extension.  Use a quoted
        ///   path to an executable, and a <c>"%1"</c> placeholder.
        /// </param>
        /// <param name="onConflict">
        ///   Specifies an action to perform if the file extension already exists in the
        ///   location indicated by <paramref name="scope"/>.
        /// </param>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKEY_CURRENT_USER
        ///   or of HKEY_LOCAL_MACHINE.  To fully share ProgIDs between all applications on the
        ///   computer (i.e. the use of HKLM), use <see cref="RegistryScope.System"/>.
        /// </param>
        /// <remarks>
        ///   The corresponding ProgID consists of the extension without the beginning dot,
        ///   followed by “<c>_auto_file</c>”.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="extension"/> is <c>null</c>.
        ///   –or–
        ///   <paramref name="command">command</paramref> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   <paramref name="extension"/> is empty.
        /// </exception>
        public static void Register(string extension, string command,
            RegisterConflictAction onConflict = RegisterConflictAction.AddToOpenWith,
            RegistryScope scope = RegistryScope.User)
        {
            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // A lone "." passes this check and yields the ProgID "_auto_file".
            if (extension.Length < 1)
            {
                throw new ArgumentException("Extension must contain at least one character.");
            }

            // The ProgID is derived from the extension, for example ".txt" becomes
            // "txt_auto_file".
            ProgramaticIdentifier progID = new ProgramaticIdentifier(GenerateProgID(extension));
            // Only an "open" verb is registered, with the command string passed through as given.
            progID.Verbs.Add(new StaticVerb("open", command));
            using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(scope, true))
            {
                // The ProgID key is written first, in its own scope root, so the extension's
                // default value names an existing key. It is written whichever conflict action
                // applies.
                progID.Save(classesRoot);
            }
            // The initializer replaces the empty default ProgID set by the one-argument
            // constructor.
            FileType newType = new FileType(extension) { DefaultProgID = progID.ProgID };
            // Uses the same scope as the ProgID write, so both land under the same classes root.
            newType.Save(scope, onConflict);
        }


        /// <summary>
        ///   Removes a registration of the specified file extension under the specified
        ///   location in the Registry, and under …/Software/Classes.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.  Must be at least one character, including the beginning
        ///   dot.
        /// </param>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKEY_CURRENT_USER
        ///   or of HKEY_LOCAL_MACHINE.  The value <see cref="RegistryScope.Auto"/> will make
        ///   the method check under HKEY_LOCAL_MACHINE first before falling back on
        ///   HKEY_CURRENT_USER.  To fully share ProgIDs between all applications on the
        ///   computer, use <see cref="RegistryScope.System"/>.
        /// </param>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to access a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public static void Unregister(string extension, RegistryScope scope = RegistryScope.Auto)
        {
            // Opened writable because the ProgID subtree may be deleted.
            using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(scope, true))
            {
                Unregister(extension, classesRoot);
            }
        }


        /// <summary>
        ///   Removes a registration of the specified file extension under the specified
        ///   Registry key.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.  Must be at least one character, including the beginning
        ///   dot.
        /// </param>
        /// <param name="classesRoot">
        ///   The parent registry key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="classesRoot"/> is <c>null</c>.
        ///   –or–
        ///   <paramref name="extension"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   <paramref name="extension"/> is an empty string.
        /// </exception>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to access a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        private static void Unregister(string extension, RegistryKey classesRoot)
        {
            if (classesRoot == null)
            {
                throw new ArgumentNullException("classesRoot");
            }
            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }
            if (extension.Length < 1)
            {
                throw new ArgumentException("Extension must contain at least one character.");
            }

            // An absent extension key makes the call a no-op.
            using (RegistryKey extensionKey = classesRoot.OpenSubKey(extension, true))
            {
                if (extensionKey != null)
                {
                    string progID = extensionKey.GetValue(null, null,
                        RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                    // Only a ProgID this class would generate is removed. A default naming any
                    // other ProgID, such as "txtfile" for ".txt", is left alone.
                    if (progID == GenerateProgID(extension))
                    {
                        // False means a missing ProgID key is not an error.
                        classesRoot.DeleteSubKeyTree(progID, false);
                    }
                }
            }
        }


        /// <summary>
        ///   Returns a ProgID based on the specified extension.
        /// </summary>
        /// <param name="extension">
        ///   The file extension, including the beginning dot.
        /// </param>
        /// <returns>
        ///   A string containing the file extension, without the beginning dot, and ending
        ///   in the string “<c>_auto_file</c>”.
        /// </returns>
        private static string GenerateProgID(string extension)
        {
            // TrimStart removes every leading dot, so ".txt", "..txt" and "txt" all give
            // "txt_auto_file". An input of only dots gives "_auto_file".
            return extension.TrimStart(new char[] { '.' }) + "_auto_file";
        }


        /// <summary>
        ///   Checks whether a file extension is already registered on the specified location
        ///   in the Windows registry.
        /// </summary>
        /// <param name="fileType">
        ///   The file type definitions to check.
        /// </param>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKCU or of HKLM.
        ///   The value <see cref="RegistryScope.Auto"/> will make the method check HKCU first
        ///   before falling back on HKLM; to restrict the search to all users, use the value
        ///   <see cref="RegistryScope.System"/>.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the file extension is already registered under the specified
        ///   location, <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to access a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public static bool IsRegistered(FileType fileType, RegistryScope scope = RegistryScope.Auto)
        {
            // fileType must be non-null; only its Extension is used.
            return IsRegistered(fileType.Extension, scope);
        }


        /// <summary>
        ///   Checks whether a file extension is already registered under the specified
        ///   location in the Windows registry.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.  Must be at least one character, including the beginning
        ///   dot.
        /// </param>
        /// <param name="scope">
        ///   Indicates whether to access the …\Software\Classes subkey of HKCU or of HKLM.
        ///   The value <see cref="RegistryScope.Auto"/> will make the method check HKCU first
        ///   before falling back on HKLM; to restrict the search to all users, use the value
        ///   <see cref="RegistryScope.System"/>.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the file extension is already registered under the specified
        ///   location, <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to access a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public static bool IsRegistered(string extension, RegistryScope scope = RegistryScope.Auto)
        {
            // Opened read-only; only the existence of a key is tested.
            using (RegistryKey classesRoot = RegistryEx.GetScopedClassesRoot(scope, false))
            {
                return IsRegistered(extension, classesRoot);
            }
        }


        /// <summary>
        ///   Checks whether a file extension is already registered under the specified
        ///   registry key.
        /// </summary>
        /// <param name="extension">
        ///   The file extension.  Must be at least one character, including the beginning
        ///   dot.
        /// </param>
        /// <param name="classesRoot">
        ///   The parent registry key.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the file extension is already registered under the specified
        ///   location, <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to access a registry key.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///   The registry key has been closed.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        private static bool IsRegistered(string extension, RegistryKey classesRoot)
        {
            using (RegistryKey extensionKey = classesRoot.OpenSubKey(extension))
            {
                // An extension counts as registered when its key exists, even if the key holds no
                // values.
                return (extensionKey != null);
            }
        }

        #endregion


        #region Nested types

        /// <summary>
        ///   Describes options that apply to the entire file type.
        /// </summary>
        [Flags]
        public enum AttributeFlags
        {
            /// <summary>
            ///   No options to set.
            /// </summary>
            None = 0,

            /// <summary>
            ///   Excludes the file type from the list of document types that are available
            ///   for a partner application to create and insert into a document.
            /// </summary>
            Exclude = 1 << 0,

            /// <summary>
            ///   Forces the shell to display this file type as an explicit verb under the
            ///   New entry in the edit menu, even if a NullFile entry exists for this class.
            /// </summary>
            Show = 1 << 1,

            /// <summary>
            ///   The extension should appear in all lists of file extensions, even if it
            ///   has not been explicitly specified.
            /// </summary>
            HasExtension = 1 << 2,

            /// <summary>
            ///   The extension cannot be edited.
            /// </summary>
            NoEdit = 1 << 3,

            /// <summary>
            ///   The shell cannot remove the extension association.
            /// </summary>
            NoRemove = 1 << 4,

            /// <summary>
            ///   The New menu can never reference this file type.
            /// </summary>
            NoNewVerb = 1 << 5,

            /// <summary>
            ///   Individual verb cannot be edited.
            /// </summary>
            NoEditVerb = 1 << 6,

            /// <summary>
            ///   Individual verbs cannot be removed.
            /// </summary>
            NoRemoveVerb = 1 << 7,

            /// <summary>
            ///   The Description value cannot be edited.
            /// </summary>
            NoEditDescription = 1 << 8,

            /// <summary>
            ///   The Icon value cannot be edited.
            /// </summary>
            NoEditIcon = 1 << 9,

            /// <summary>
            ///   The Default Verb value cannot be edited.
            /// </summary>
            NoEditDefaultVerb = 1 << 10,

            /// <summary>
            ///   Individual verb Command lines cannot be edited.
            /// </summary>
            NoEditVerbCommands = 1 << 11,

            /// <summary>
            ///   Individual verb application assignments cannot be edited.
            /// </summary>
            NoEditVerbExe = 1 << 12,

            /// <summary>
            ///   Dynamic data exchange properties cannot be edited (to be supported in a
            ///   future version of Windows).
            /// </summary>
            NoDde = 1 << 13,

            /// <summary>
            ///   Multipurpose Internet Mail Extensions (MIME) types cannot be edited.
            /// </summary>
            NoEditMime = 1 << 15,

            /// <summary>
            ///   Opening a file is safe and does not require a prompt. This setting has no
            ///   effect on the Browse dialog box.
            ///   NOTE: This value is only supported by Windows Vista and later.
            /// </summary>
            OpenIsSafe = 1 << 16,

            /// <summary>
            ///   All verbs are always considered unsafe.
            ///   NOTE: This value is only supported by Windows Vista and later.
            /// </summary>
            AlwaysUnsafe = 1 << 17,

            /// <summary>
            ///   Do not record the file open on a per-file basis in the Recent Items folder.
            ///   NOTE: This value is only supported by Windows Vista and later.
            /// </summary>
            NoRecentDocs = 1 << 20,

            /// <summary>
            ///   This file type is considered safe to be used in an elevated context by
            ///   invoking through a prompt.
            ///   NOTE: This value is only supported by Windows 7 and later.
            /// </summary>
            SafeForElevation = 1 << 21,

            /// <summary>
            ///   This file type will always use DirectInvoke verbs for invocation.
            ///   NOTE: This value is only supported by Windows 8 and later.
            /// </summary>
            AlwaysUseDirectInvoke = 1 << 22
        }


        /// <summary>
        ///   Defines the action taken by <see cref="FileType.Save(RegistryKey, RegisterConflictAction)"/>
        ///   when the file extension already exists in the destination registry key.
        /// </summary>
        public enum RegisterConflictAction
        {
            /// <summary>
            ///   The existing registry key is not overwritten by the settings in the 
            ///   <see cref="FileType"/> instance.
            /// </summary>
            Skip = 0,

            /// <summary>
            ///   If the file extension is already registered, its existing default program ID
            ///   is kept, and the new program ID will be added to the “OpenWithProgids”
            ///   subkey of the extension key.
            /// </summary>
            AddToOpenWith,

            /// <summary>
            ///   The existing registry key will be overwritten by the new data, including the
            ///   new program ID.  No changes to the “OpenWithProgids” subkey will be made.
            /// </summary>
            Overwrite,

            /// <summary>
            ///   An <see cref="InvalidOperationException"/> is thrown.
            /// </summary>
            Throw,
        }


        /// <summary>
        ///   Lists well-known file type perception groups.
        /// </summary>
        public static class PerceivedTypes
        {
            /// <summary>
            ///   Specifies that the file is a text file.
            /// </summary>
            public const string Text = "text";

            /// <summary>
            ///   Specifies that the file is an image file.
            /// </summary>
            public const string Image = "image";

            /// <summary>
            ///   Specifies that the file is an audio file.
            /// </summary>
            public const string Audio = "audio";

            /// <summary>
            ///   Specifies that the file is a video file.
            /// </summary>
            public const string Video = "video";

            /// <summary>
            ///   Specifies that the file is a compressed file, such as a compressed folder.
            /// </summary>
            public const string Compressed = "compressed";

            /// <summary>
            ///   Specifies that the file is a document file; documents may be edited by
            ///   users.  A spreadsheet workbook is an example of a document.
            /// </summary>
            public const string Document = "document";

            /// <summary>
            ///   Specifies that the file is a system file that is required by the operating
            ///   system.
            /// </summary>
            public const string System = "system";

            /// <summary>
            ///   Specifies that the file is an application.
            /// </summary>
            public const string Application = "application";

            /// <summary>
            ///   Specifies that the file is a media game file.
            /// </summary>
            public const string GameMedia = "gamemedia";

            /// <summary>
            ///   Specifies that the file is a contacts file.
            /// </summary>
            public const string Contacts = "contacts";
        }
    }

    #endregion
}
