using System;
namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides data for when a command is executed.
	/// </summary>	
	public class ExecuteEventArgs : EventArgs
	{
		private string command;
		private bool handled;
		private object arguments;

		/// <summary>
		/// Creates a new instance of the <see cref="ExecuteEventArgs"/> class.
		/// </summary>
		/// <param name="command">The name of the command being executed.</param>
		public ExecuteEventArgs(string command, object arguments)
		{
			// A null name is accepted here. Only the Command overload below validates its
			// argument.
			this.command = command;
            this.arguments = arguments;
		}

        /// <summary>
        /// Creates a new instance of the <see cref="ExecuteEventArgs"/> class.
        /// </summary>
        /// <param name="command">The command being executed.</param>
        public ExecuteEventArgs(Command command, object arguments)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Only the name is kept, so handlers compare names and never see the Command object.
            this.command = command.Name;
            this.arguments = arguments;
        }

		/// <summary>
		/// Gets the command being queried.
		/// </summary>
		/// <value>The name of the command.</value>
		public string Command
		{
			get
			{
				return this.command;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the command was handled.
        /// </summary>
        /// <value><c>true</c> if the command is handled, otherwise <c>false</c>.</value>
        public bool Handled
        {
            get
            {
                return this.handled;
            }
            set
            {
                this.handled = value;
            }
        }

        /// <summary>
        /// Gets or sets arguments for the executing command.
        /// </summary>
        public object Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }
	}
}
