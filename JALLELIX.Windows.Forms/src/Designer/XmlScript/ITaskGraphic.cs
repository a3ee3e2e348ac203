using JALLELIX.Windows.Forms.Designer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	/// <summary>
	/// Represents the base for an script element GraphObject defined in .
	/// </summary>
	public interface ITaskGraphic : IScriptGraphic
	{
		/// <summary>
		/// Gets the <see cref="JALLELIX.Xml.Scripting.Task"/> instance that defines the graphic object.
		/// </summary>
		/// <value>The definition of the task.</value>
        JALLELIX.Xml.Scripting.ITask Task { get; }
	}
}
