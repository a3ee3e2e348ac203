/*
 * A modal property-grid editor for XPath values. EditValue takes the graphic from the
 * XPathPropertySpec and passes it to ShowDialog. ShowDialog builds an XML document from the design
 * context's schema and selects the nodes under the graphic's scope path. It then lets the user
 * pick a node path in a selection dialog. The chosen path is returned only when the dialog ends
 * with OK. Otherwise the current value comes back unchanged, including when there is no editor
 * service or schema, or the XPath is invalid.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Xml;
using JALLELIX.Windows.Forms.Xml.Schema;
using JALLELIX.Windows.Forms.Xml;
using JALLELIX.Windows.Forms;
using JALLELIX.Xml;
using System.Xml.XPath;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class XPathUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		string ShowDialog(IServiceProvider provider, IScriptGraphic graphic, string currentValue)
		{
			IWindowsFormsEditorService editorService = provider.GetService(
					typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			if (editorService != null)
			{
				var schemaService = graphic.DesignContext.Services.Get<XmlSchemaService>();

				if (schemaService.XmlSchema != null)
				{
					string scopePath = ScriptingHelper.EvaluateScopePath(graphic);

					try
					{
						XmlDocument document = new XmlDocument();

						// The writer appends generated XML straight into the empty document, and
						// disposing it completes the document before SelectNodes runs.
						using (XmlWriter writer = document.CreateNavigator().AppendChild())
						{
							XmlHelper.GenerateXml(schemaService.XmlSchema, writer);
						}

						// An invalid scope path throws XPathException here; the catch below
						// swallows it, so the current value is returned.
						XmlNodeList nodes = document.SelectNodes(scopePath);

						using (XmlNodeSelectionDialog nodeDialog = new XmlNodeSelectionDialog())
						{
							nodeDialog.RootNodes = nodes;
							nodeDialog.SelectionPath = currentValue;
							if (editorService.ShowDialog(nodeDialog) == DialogResult.OK)
							{
								return nodeDialog.SelectionPath;
							}
						}
					}
					catch (XPathException)
					{
					}
				}
			}

			return currentValue;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			XPathPropertySpec spec = ((context.PropertyDescriptor as JALLELIX.PropertyBag.PropertySpecDescriptor).PropertySpec as XPathPropertySpec);

			if (spec != null)
			{
				// Convert.ToString turns a null value into an empty string before it reaches the
				// dialog.
				return ShowDialog(provider, spec.Graphic, Convert.ToString(value));
			}

			return value;
		}
	}
}
