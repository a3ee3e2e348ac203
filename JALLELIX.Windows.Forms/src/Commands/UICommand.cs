using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides basic command functionality in both Microsoft Windows Forms and
	/// Web Forms.
	/// </summary>	
	public class UICommand : Command
	{
        /// <summary>
		/// Creates a new instance of the <see cref="UICommand"/> class.
		/// </summary>
		/// <param name="command">The command name.</param>
		public UICommand(string command) : base(command)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="UICommand"/> class.
		/// </summary>
		/// <param name="command">The command name.</param>
		/// <param name="iconKey">The icon key for the command.</param>
		public UICommand(string command, string iconKey) : base(command)
		{
			// The one-argument constructor leaves this null, meaning the command has no icon.
			this.iconKey = iconKey;
		}		

		/// <summary>
		/// Gets or sets the value that represents the icon key of the command.
		/// </summary>
		/// <value>The icon key of the command.</value>
        /// <remarks>
        /// The specified icon is loaded by the <see cref="JALLELIX.Windows.Forms.IIconService"/> service.
        /// </remarks>        
		public string IconKey 
		{
			get
			{
				return this.iconKey;
			}
			set
			{
				this.iconKey = value;
			}
		}

        private string iconKey;
	}
}
