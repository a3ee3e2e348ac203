/*
 * Schema-editor node for a text field, edited by TextEditor. Create builds a new schema element
 * with the given name and the ebiflow:text type name, then wraps it in a node.
 */
using System;
using System.Xml.Schema;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	public class Text : Field
	{
		#region Constructor

		public Text(ElementTree treeView, XmlSchemaElement element)
			: base(treeView, element)
		{
		}

		#region Public Methods

		public static Text Create(ElementTree treeView, string elementName)
		{
			XmlSchemaElement element = new XmlSchemaElement();
			element.Name = elementName;
			// The one-argument XmlQualifiedName takes the whole string, prefix included, as the
			// name and leaves the namespace empty.
			element.SchemaTypeName = new System.Xml.XmlQualifiedName("ebiflow:text");
			return new Text(treeView, element);
		}

		#endregion

		#endregion

		#region Public Override Methods / Properties

		public override string IconName
		{
			get { return "Icon_FormFieldText"; }
		}

		public override Type TypeEditor
		{
			get { return typeof(TextEditor); }
		}

		#endregion
	}
}
