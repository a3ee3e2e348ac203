using JALLELIX.Windows.Forms.Designer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	/// <summary>
	/// Represents the base for an script element GraphObject defined in .
	/// </summary>
	public interface IScriptGraphic
	{
		/// <summary>
		/// Gets the <see cref="Xml.Scripting"/> instance that defines the graphic object.
		/// </summary>
		/// <value>The definition of the graphic object.</value>
		object Definition { get; }

		/// <summary>
		/// Gets the design context.
		/// </summary>
		DesignContext DesignContext { get; }
	}
}
