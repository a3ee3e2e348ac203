using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Extensor para localizar las propiedades de texto de los componentes del API de Windows Forms.
	/// </summary>
	[ProvideProperty("ResourceKey", typeof(Control))]
	public sealed class LocalizationExtender : Component, IExtenderProvider, ISupportInitialize
	{
		private Dictionary<Control, string> resourceKeys;

		/// <summary>
		/// Inicializa una nueva instancia de <see cref="LocalizationExtender"/>.
		/// </summary>
		public LocalizationExtender()
		{
			resourceKeys = new Dictionary<Control, string>();
		}

		private static IResourceService Resources
		{
			get { return ServiceContainer.Get<IResourceService>(); }
		}

		#region IExtenderProvider Members
		bool IExtenderProvider.CanExtend(object extendee)
		{
			// Only these control kinds get the ResourceKey property in the designer.
			if (extendee is Label)
				return true;
			if (extendee is ButtonBase)
				return true;
			if (extendee is Form)
				return true;
			if (extendee is GroupBox)
				return true;
			if (extendee is TabPage)
				return true;
			if (extendee is Wizard.Header)
				return true;
			if (extendee is Wizard.InfoContainer)
				return true;
			return false;
		}

		/// <summary>
		/// Obtiene el valor de la llave de recurso correspondiente al control seleccionado
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[DefaultValue("")]
		[Category("Appearance")]
		[Description("Resource key to be use on localization")]
		public string GetResourceKey(Control control)
		{
			string resourceKey = null;
			// A control with no key returns null, although the designer default is "".
			resourceKeys.TryGetValue(control, out resourceKey);
			return resourceKey;
		}
		/// <summary>
		/// Asigna un valor de llave de recurso a un control seleccionado
		/// </summary>
		/// <param name="control"></param>
		/// <param name="value"></param>
		public void SetResourceKey(Control control, string value)
		{
			resourceKeys[control] = value;
		}
		private bool ShouldSerializeResourceKey(Control control)
		{
			string resourceKey = null;
			resourceKeys.TryGetValue(control, out resourceKey);
			return !String.IsNullOrEmpty(resourceKey);
		}
		private void ResetResourceKey(Control control)
		{
			resourceKeys.Remove(control);
		}
		#endregion

		#region ISupportInitialize Members
		public void BeginInit()
		{ }
		public void EndInit()
		{
			// Keys are applied once, at the end of designer initialization. Without a resource
			// service, the design-time texts remain.
			if (Resources != null)
			{
				foreach (Control control in resourceKeys.Keys)
				{
					string value = Resources.GetString(resourceKeys[control]);
					// An empty or missing resource leaves the control's existing text unchanged.
					if (!String.IsNullOrEmpty(value))
					{
						// Wizard headers also read a second resource, the same key with
						// "Description" appended, which can be null or empty.
						if (control is Wizard.Header)
						{
							(control as Wizard.Header).Title = value;
							(control as Wizard.Header).Description = Resources.GetString(resourceKeys[control] + "Description");
						}
						else if (control is Wizard.InfoContainer)
						{
							(control as Wizard.InfoContainer).PageTitle = value;
						}
						else
						{
							control.Text = value;
						}
					}
				}
			}
		}
		#endregion
	}
}
