using System;
using System.Collections.Generic;
using Microsoft.Win32;


namespace ELTADEX.DravaRel.Shell
{
    /// <summary>
    ///   Represents a registry programmatic identifier (ProgID) and its verbs.
    /// </summary>
    public class ProgramaticIdentifier
    {
        /// <summary>
        ///   The ProgID as a string.
        /// </summary>
        private readonly string _progID;

        /// <summary>
        ///   The list of verbs.
        /// </summary>
        private readonly List<StaticVerb> _verbs;


        #region Constructors

        /// <summary>
        ///   Initializes a new <see cref="ProgramaticIdentifier"/> instance.
        /// </summary>
        /// <param name="progID">
        ///   The ProgID.
        /// </param>
        public ProgramaticIdentifier(string progID)
        {
            _progID = progID;
            _verbs = new List<StaticVerb>();
        }

        #endregion


        #region Public methods

        /// <summary>
        ///   Saves the ProgID and its verbs under the specified registry key.
        /// </summary>
        /// <param name="classesRoot">
        ///   The parent registry key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="classesRoot"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="SecurityException">
        ///   The user does not have the required permissions to modify a registry key.
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        ///   The user does not have the required access level.
        /// </exception>
        public void Save(RegistryKey classesRoot)
        {
            if (classesRoot == null)
            {
                throw new ArgumentNullException("classesRoot");
            }

            using (RegistryKey progIDKey = classesRoot.CreateSubKey(_progID))
            {
                // Each verb’s command line is the default value of its “shell\<verb>\command” subkey.
                foreach (StaticVerb verb in _verbs)
                {
                    using (RegistryKey commandKey = progIDKey.CreateSubKey(@"shell\" + verb.Name + @"\command"))
                    {
                        commandKey.SetValue(null, verb.Command, RegistryValueKind.String);
                    }
                }
            }
        }

        #endregion


        #region Properties

        /// <summary>
        ///   Gets the ProgID.
        /// </summary>
        public string ProgID
        {
            get
            {
                return _progID;
            }
        }


        /// <summary>
        ///   Gets the list of verbs.
        /// </summary>
        public IList<StaticVerb> Verbs
        {
            get
            {
                return _verbs;
            }
        }

        #endregion
    }
}
