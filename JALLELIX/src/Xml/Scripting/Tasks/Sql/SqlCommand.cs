namespace JALLELIX.Xml.Scripting.Tasks.Sql {
	/// <summary>
	/// Perform action over a table
	/// </summary>
	public abstract class SqlCommand {
		/// <summary>
		/// Stored unexpanded; each task expands it through its scope when it runs.
		/// </summary>
		string connection;

		/// <summary>
		/// Connection string
		/// </summary>
		[VariableSpec]
		public string Connection {
			get { return connection; }
			set { connection = value; }
		}
	}
}
