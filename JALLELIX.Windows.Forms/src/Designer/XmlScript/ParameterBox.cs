/*
 * Shows one Parameter as a task box on a diagram and lets its properties be edited. Initialize
 * checks only the diagram and the parameter, runs the base initialization, then sets item margins
 * from the diagram. The editing property bag is built on first request by reflecting over this
 * box. Each value set through it calls UpdateContent.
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
	public class ParameterBox : ValueBasedTaskBox<Parameter>, IEditingPropertyProvider
	{
		PropertyBag.PropertyBag editingProperties;

		public ParameterBox()
		{ }

		public static string GetDescription(Parameter parameter)
		{ 
			if (parameter.Value != null)
				return Factory.GetTaskDescription(parameter.Value);

			return Resources.GetString("NULL");
		}

		public void Initialize(Diagram diagram, DesignContext designContext, Parameter parameter)
		{
			if (diagram == null)
				throw new ArgumentNullException("diagram");

			if (parameter == null)
				throw new ArgumentNullException("parameter");

			// The base initialization runs before the margins are applied, and designContext is
			// passed on as given.
			OnInitialize(diagram, designContext, parameter);
			ItemsMargins = diagram.GetDefaultMargins(0.5f);

			InitializeCommands();
		}

		void InitializeCommands()
		{ }

		#region IEditingPropertyProvider Members

		/// <summary>
		/// Subscribing UpdateContent to SetValue makes every edit redraw the box right away.
		/// </summary>
		void OnInitializePropertyBag()
		{
			editingProperties = ScriptingHelper.ReflectProperties(this);
			editingProperties.SetValue += delegate { UpdateContent(); };
		}

		/// <summary>
		/// The bag is built lazily, once, on first access.
		/// </summary>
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
