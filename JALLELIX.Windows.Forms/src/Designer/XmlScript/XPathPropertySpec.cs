/*
 * Describes a reflected property, edited through the XPath type editor, that keeps the script
 * graphic it was built from.
 */
using System;
using System.Reflection;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class XPathPropertySpec : ReflectedPropertySpec
	{
		#region Private member variables

		private IScriptGraphic graphic;

		#endregion

		#region Public constructors

		public XPathPropertySpec(PropertyInfo property, IScriptGraphic graphic, PropertyBag.PropertyBag bag) : base(property, graphic.Definition, bag)
		{
			this.graphic = graphic;
			// Assigning a new array leaves only this EditorAttribute, so property grids open
			// XPathUITypeEditor for this property.
			Attributes = new Attribute[] {
				new System.ComponentModel.EditorAttribute(typeof(XPathUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))
			};
		}

		#endregion

		#region Public properties

		public static XPathPropertySpec CreateXPathSpec(ITaskGraphic taskGraphic, string propertyName, PropertyBag.PropertyBag bag)
		{
			// GetProperty returns null when the task's runtime type has no public property with
			// this name, and that null is passed on.
			return new XPathPropertySpec(taskGraphic.Task.GetType().GetProperty(propertyName), taskGraphic, bag);
		}

		public IScriptGraphic Graphic { get { return graphic; } }

		#endregion
	}
}
