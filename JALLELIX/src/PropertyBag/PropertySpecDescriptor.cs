using System;
using System.ComponentModel;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// Describes a <see cref="PropertySpec"/> of a <see cref="PropertyBag"/> to a property grid; values
	/// are read and written through the bag's events.
	/// </summary>
	public class PropertySpecDescriptor : PropertyDescriptor
	{
		private PropertyBag bag;
		private PropertySpec item;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySpecDescriptor"/> class.
		/// </summary>
		public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, string name, Attribute[] attrs)
			: base(name, attrs)
		{
			this.bag = bag;
			this.item = item;
		}

		/// <summary>Gets the described property.</summary>
		public PropertySpec PropertySpec
		{
			get { return item; }
		}

		public override Type ComponentType
		{
			get { return item.GetType(); }
		}

		public override bool IsReadOnly
		{
			get { return Attributes.Matches(ReadOnlyAttribute.Yes); }
		}

		public override Type PropertyType
		{
			get { return item.PropertyType; }
		}

		public override bool CanResetValue(object component)
		{
			if (item.DefaultValue == null)
			{
				return false;
			}

			return !GetValue(component).Equals(item.DefaultValue);
		}

		public override object GetValue(object component)
		{
			PropertySpecEventArgs e = new PropertySpecEventArgs(item, null);
			bag.RaiseGetValue(e);
			return e.Value;
		}

		public override void ResetValue(object component)
		{
			SetValue(component, item.DefaultValue);
		}

		public override void SetValue(object component, object value)
		{
			PropertySpecEventArgs e = new PropertySpecEventArgs(item, value);
			bag.RaiseSetValue(e);
		}

		public override bool ShouldSerializeValue(object component)
		{
			object val = GetValue(component);

			if (item.DefaultValue == null)
			{
				return val != null;
			}

			return !item.DefaultValue.Equals(val);
		}
	}
}
