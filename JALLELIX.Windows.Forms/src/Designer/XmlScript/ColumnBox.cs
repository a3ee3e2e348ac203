/*
 * Shows one Column as a task box on a diagram and lets its properties be edited. Initialize checks
 * its three arguments, runs the base initialization, then sets item margins from the diagram. The
 * editing property bag is built on first request by reflecting over this box. Every value set
 * through the bag calls UpdateContent, so the box redraws after each edit.
 */
using System;
using System.ComponentModel;

using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;

using JALLELIX.PropertyBag;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class ColumnBox : ValueBasedTaskBox<Column>, IEditingPropertyProvider
	{
		/// <summary>
		/// Null until EditingProperties is first read, then reused for later reads.
		/// </summary>
		PropertyBag.PropertyBag editingProperties;

		public ColumnBox()
		{ }

		/// <summary>
		/// The text comes from the column's Value; when Value is null it falls back to the "NULL"
		/// resource string.
		/// </summary>
		public static string GetDescription(Column column)
		{ 
			if (column.Value != null)
				return Factory.GetTaskDescription(column.Value);

			return Resources.GetString("NULL");
		}

		public void Initialize(Diagram diagram, DesignContext designContext, Column column)
		{
			if (diagram == null)
				throw new ArgumentNullException("diagram");

			if (column == null)
				throw new ArgumentNullException("column");

			if (designContext == null)
				throw new ArgumentNullException("designContext");

			// Base initialization must run before the diagram margins are applied; the margins
			// come from GetDefaultMargins with the argument 0.5f.
			OnInitialize(diagram, designContext, column);
			ItemsMargins = diagram.GetDefaultMargins(0.5f);
			InitializeCommands();
		}

		void InitializeCommands()
		{ }

		#region IEditingPropertyProvider Members

		void OnInitializePropertyBag()
		{
			editingProperties = ScriptingHelper.ReflectProperties(this);
			// Any property set through the bag redraws this box.
			editingProperties.SetValue += delegate { UpdateContent(); };
		}

		PropertyBag.PropertyBag IEditingPropertyProvider.EditingProperties
		{
			get
			{
				if (editingProperties == null)
					OnInitializePropertyBag();

				return editingProperties;
			}
		}

		#endregion
	}
}
