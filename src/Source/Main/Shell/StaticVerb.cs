namespace ELTADEX.DravaRel.Shell
{
    /// <summary>
    ///   Represents a shell verb that runs a fixed command line.
    /// </summary>
    public class StaticVerb
    {
        /// <summary>
        ///   The verb name.
        /// </summary>
        private readonly string _name;

        /// <summary>
        ///   The command line.
        /// </summary>
        private readonly string _command;


        #region Constructors

        /// <summary>
        ///   Initializes a new <see cref="StaticVerb"/> instance.
        /// </summary>
        /// <param name="name">
        ///   The verb name, such as “<c>open</c>”.
        /// </param>
        /// <param name="command">
        ///   The command to run.  Use a quoted path to an executable, and a <c>"%1"</c>
        ///   placeholder.
        /// </param>
        public StaticVerb(string name, string command)
        {
            _name = name;
            _command = command;
        }

        #endregion


        #region Properties

        /// <summary>
        ///   Gets the verb name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }


        /// <summary>
        ///   Gets the command line.
        /// </summary>
        public string Command
        {
            get
            {
                return _command;
            }
        }

        #endregion
    }
}
