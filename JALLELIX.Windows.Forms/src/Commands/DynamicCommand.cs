namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// A <see cref="UICommand"/> whose items are populated at run time.
	/// </summary>
	public class DynamicCommand : UICommand, IDynamicCommand
	{
		/// <summary>
		/// Creates a new instance of the <see cref="DynamicCommand"/> class.
		/// </summary>
		/// <param name="command">The command name.</param>
		public DynamicCommand(string command) : base(command)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DynamicCommand"/> class.
		/// </summary>
		/// <param name="command">The command name.</param>
		/// <param name="iconKey">The icon key for the command.</param>
		public DynamicCommand(string command, string iconKey) : base(command, iconKey)
		{
		}
	}
}
