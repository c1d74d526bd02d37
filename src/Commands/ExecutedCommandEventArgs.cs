using SetUp.ViewModel;
using System;
using System.Windows.Automation;

namespace SetUp.Commands
{
    /// <summary>
    ///  Event arguments passed after a command has been successfully executed.
    /// </summary>
    public class ExecutedCommandEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="command">Command that has been successfully executed.</param>
        public ExecutedCommandEventArgs(CommandKind command)
        {
            this._Kind = command;
        }

        #endregion



        #region Public properties
        /// <summary>
        /// Command type
        /// </summary>
        public CommandKind Command
        {
            get
            {
                return this._Kind;
            }
        }

        #endregion



        #region Private fields
        /// <summary>
        /// Set only in the constructor, with no setter, so the command kind never changes after
        /// creation.
        /// </summary>
        private CommandKind _Kind;
        #endregion
    }
}
