namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Represents a command, known by its name.
	/// </summary>
	public class Command
	{
		/// <summary>
		/// Creates a new instance of the <see cref="Command"/> class.
		/// </summary>
		/// <param name="name">The command name.</param>
		public Command(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Gets the command name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		private string name;
	}
}
