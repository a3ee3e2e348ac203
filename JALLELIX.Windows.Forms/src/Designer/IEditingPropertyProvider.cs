namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Represents a class that publishes editing properties.
	/// </summary>
	public interface IEditingPropertyProvider
    {
		/// <summary>
		/// Gets the editing property bag.
		/// </summary>
		/// <value>The editing property bag.</value>
		JALLELIX.PropertyBag.PropertyBag EditingProperties { get; }
	}
}
