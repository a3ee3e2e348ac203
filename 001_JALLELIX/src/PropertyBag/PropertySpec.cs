using System.ComponentModel.Design;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// Represents the method that handles an event of a <see cref="PropertySpec"/>.
	/// </summary>
	/// <seealso cref="PropertyTable" />
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
