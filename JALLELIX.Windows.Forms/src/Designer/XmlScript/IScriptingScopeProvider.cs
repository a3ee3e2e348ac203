namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	/// <summary>
	/// Provides the <see cref="JALLELIX.Xml.Scripting.Scope"/> path for the associated task or situation.
	/// </summary>
	public interface IScriptingScopeProvider
	{
		/// <summary>
		/// Gets the scope path of the task or situation.
		/// </summary>
		/// <returns>The parent scope path.</returns>
		string GetScopePath();
	}
}
