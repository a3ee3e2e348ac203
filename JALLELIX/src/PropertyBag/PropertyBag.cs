using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// A set of properties, described by <see cref="PropertySpec"/> objects, that a property grid
	/// shows. Values are read and written through the <see cref="GetValue"/> and
	/// <see cref="SetValue"/> events.
	/// </summary>
	[Serializable]
	public class PropertyBag : ICustomTypeDescriptor
	{
		private string defaultProperty;
		private PropertySpecCollection properties;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyBag"/> class.
		/// </summary>
		public PropertyBag()
		{
			defaultProperty = null;
			properties = new PropertySpecCollection();
		}

		/// <summary>Gets or sets the name of the default property.</summary>
		public string DefaultProperty
		{
			get { return defaultProperty; }
			set { defaultProperty = value; }
		}

		/// <summary>Gets the properties of the bag.</summary>
		public PropertySpecCollection Properties
		{
			get { return properties; }
		}

		/// <summary>Occurs when a property value is read.</summary>
		[field: NonSerialized]
		public event PropertySpecEventHandler GetValue;

		/// <summary>Occurs when a property value is written.</summary>
		[field: NonSerialized]
		public event PropertySpecEventHandler SetValue;

		/// <summary>Raises the <see cref="GetValue"/> event.</summary>
		protected virtual void OnGetValue(PropertySpecEventArgs e)
		{
			if (GetValue != null)
			{
				GetValue(this, e);
			}
		}

		/// <summary>Raises the <see cref="SetValue"/> event.</summary>
		protected virtual void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
			{
				SetValue(this, e);
			}
		}

		internal void RaiseGetValue(PropertySpecEventArgs e)
		{
			OnGetValue(e);
		}

		internal void RaiseSetValue(PropertySpecEventArgs e)
		{
			OnSetValue(e);
		}

		#region ICustomTypeDescriptor

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			PropertySpec spec = defaultProperty == null ? null : properties[defaultProperty];
			if (spec == null)
			{
				return null;
			}

			return CreateDescriptor(spec);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			List<PropertyDescriptor> props = new List<PropertyDescriptor>();

			foreach (PropertySpec property in properties)
			{
				props.Add(CreateDescriptor(property));
			}

			return new PropertyDescriptorCollection(props.ToArray());
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion

		private PropertySpecDescriptor CreateDescriptor(PropertySpec property)
		{
			List<Attribute> attrs = new List<Attribute>();

			// The category, description, editor and converter of the spec become attributes, so
			// the property grid finds them as on a normal property.
			if (property.Category != null)
			{
				attrs.Add(new CategoryAttribute(property.Category));
			}

			if (property.Description != null)
			{
				attrs.Add(new DescriptionAttribute(property.Description));
			}

			if (property.EditorTypeName != null)
			{
				attrs.Add(new EditorAttribute(property.EditorTypeName, "System.Drawing.Design.UITypeEditor, System.Drawing"));
			}

			if (property.ConverterTypeName != null)
			{
				attrs.Add(new TypeConverterAttribute(property.ConverterTypeName));
			}

			if (property.Attributes != null)
			{
				attrs.AddRange(property.Attributes);
			}

			return new PropertySpecDescriptor(property, this, property.Name, attrs.ToArray());
		}
	}
}
