using System;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// Provides data for the <see cref="PropertyBag.GetValue"/> and <see cref="PropertyBag.SetValue"/> events.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec property;
		private object val;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySpecEventArgs"/> class.
		/// </summary>
		/// <param name="property">The property the event is about.</param>
		/// <param name="val">The current value of the property.</param>
		public PropertySpecEventArgs(PropertySpec property, object val)
		{
			this.property = property;
			this.val = val;
		}

		/// <summary>Gets the property the event is about.</summary>
		public PropertySpec Property
		{
			get { return property; }
		}

		/// <summary>Gets or sets the value of the property.</summary>
		public object Value
		{
			get { return val; }
			set { val = value; }
		}
	}
}
