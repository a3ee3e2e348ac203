using System;
namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides data for when a command is queried for its state.
	/// </summary>	
	public class QueryStateEventArgs : EventArgs
	{
		private string command;
		private bool _checked;
		private object arguments;
		/// <summary>
		/// This defaults to true, so a command stays enabled unless a handler disables it. Checked
		/// defaults to false.
		/// </summary>
		private bool canExecute = true;

		/// <summary>
		/// Creates a new instance of the <see cref="QueryStateEventArgs"/> class.
		/// </summary>
		/// <param name="command">The name of the command being queried.</param>
        public QueryStateEventArgs(string command, object arguments)
		{			
			// The name is stored as given. Neither the name nor arguments is validated.
			this.command = command;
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
		/// Gets or sets a value indicating whether the command can be executed.
		/// </summary>
		/// <value><c>true</c> if the command can be executed, otherwise <c>false</c>.</value>
		public bool CanExecute
		{
			get 
			{
				return this.canExecute;
			}
			set 
			{
				this.canExecute = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the command is in checked state.
		/// </summary>
		/// <value><c>true</c> if the commmand is checked, otherwise <c>false</c>.</value>
		public bool Checked
		{
			get 
			{
				return this._checked;
			}
			set 
			{
				this._checked = value;
			}
		}

        /// <summary>
        /// Gets or sets arguments for the querying command.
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
