using System;
using System.ComponentModel.Design;

namespace JALLELIX.PropertyBag
{
	/// <summary>
	/// Represents the method that handles an event of a <see cref="PropertySpec"/>.
	/// </summary>
	/// <seealso cref="PropertyTable" />
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

	/// <summary>
	/// Describes one property of a <see cref="PropertyBag"/>.
	/// </summary>
	[Serializable]
	public class PropertySpec
	{
		private Attribute[] attributes;
		private string category;
		private object defaultValue;
		private string description;
		private string editor;
		private string name;
		private Type type;
		private string typeConverter;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySpec"/> class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="type">The type of the property.</param>
		public PropertySpec(string name, Type type)
			: this(name, type, null, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySpec"/> class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="type">The type of the property.</param>
		/// <param name="category">The category shown in the property grid.</param>
		/// <param name="description">The help text shown in the property grid.</param>
		public PropertySpec(string name, Type type, string category, string description)
			: this(name, type, category, description, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertySpec"/> class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="type">The type of the property.</param>
		/// <param name="category">The category shown in the property grid.</param>
		/// <param name="description">The help text shown in the property grid.</param>
		/// <param name="defaultValue">The default value of the property.</param>
		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
		{
			this.name = name;
			this.type = type;
			this.category = category;
			this.description = description;
			this.defaultValue = defaultValue;
		}

		/// <summary>Gets or sets extra attributes given to the property.</summary>
		public Attribute[] Attributes
		{
			get { return attributes; }
			set { attributes = value; }
		}

		/// <summary>Gets or sets the category of the property.</summary>
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		/// <summary>Gets or sets the assembly qualified name of the type converter of the property.</summary>
		public string ConverterTypeName
		{
			get { return typeConverter; }
			set { typeConverter = value; }
		}

		/// <summary>Gets or sets the default value of the property.</summary>
		public object DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		/// <summary>Gets or sets the help text of the property.</summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>Gets or sets the assembly qualified name of the editor of the property.</summary>
		public string EditorTypeName
		{
			get { return editor; }
			set { editor = value; }
		}

		/// <summary>Gets or sets the name of the property.</summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>Gets or sets the type of the property.</summary>
		public Type PropertyType
		{
			get { return type; }
			set { type = value; }
		}
	}
}
