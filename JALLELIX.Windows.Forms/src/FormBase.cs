using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Provides the base class for all forms in the application 
	/// </summary>
	public class FormBase : Form, ICommandManagerProvider
	{
		private ServiceSite services;
		private bool ownsServices;
		private string iconResourceKey;
		private CommandManager commandManager;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Localization extender component.
		/// </summary>
		protected LocalizationExtender localization;
		/// <summary>
		/// Command extender component.
		/// </summary>
		protected CommandExtender commands;
		private System.Windows.Forms.ErrorProvider errorProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="FormBase"/> class.
		/// </summary>
		public FormBase()
		{
			this.InitializeComponent();

			// Without an IResourceService registered, commandManager stays null and the
			// CommandManager property returns null.
			if (Resources != null)
			{
				InitializeCommandManager();
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="FormBase"/>.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The command manager is disposed and the services cleared on both dispose paths, not
			// only when disposing is true.
			if (this.commandManager != null)
			{
				this.commandManager.Dispose();
			}
			if (this.services != null && this.ownsServices)
			{
				this.services.Clear();
			}
			base.Dispose( disposing );
		}

		#region Resource and Icons

		/// <summary>
		/// Gets the resource service.
		/// </summary>
		/// <value>A <see cref="IResourceService"/> that contains resource service.</value>
		protected static IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}

		/// <summary>
		/// Gets the icon service.
		/// </summary>
		/// <value>A <see cref="IIconService"/> that contains icon service.</value>
		protected static IIconService Icons
		{
			get
			{
				return ServiceContainer.Get<IIconService>();
			}
		}

		/// <summary>
		/// Gets the services from this form.
		/// </summary>
		/// <value>A <see cref="ServiceSite"/> container that contains the services of this form.</value>
		public ServiceSite Services
		{
			get
			{
				// Lookup order: the owner form's services, then those of the form that contains
				// this one, then a new ServiceSite. The result is cached, so later changes of
				// owner or parent have no effect.
				if (this.services == null)
				{
					// Try to inherit from owner.
					FormBase formBase = this.Owner as FormBase;
					if (formBase != null)
						this.services = formBase.Services;
					// Otherwise, we try to inherit services from containment hierarchy
					else if (this.Parent != null)
					{
						// Parent is set when this form is hosted inside another control, so
						// FindForm finds the hosting form.
						formBase = this.Parent.FindForm() as FormBase;
						if (formBase != null)
							this.services = formBase.Services;
					}

					if (this.services == null)
					{
						this.services = new ServiceSite();
						this.ownsServices = true;
					}
				}

				return this.services;
			}
		}

		/// <summary>
		/// Gets or sets the icon resource key.
		/// </summary>
		/// <value>The icon resource key.</value>
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("Appearance")]
		public string IconResourceKey
		{
			get
			{
				return this.iconResourceKey;
			}
			set
			{
				this.iconResourceKey = value;
				this.OnIconKeyChanged();
			}
		}

		private void OnIconKeyChanged()
		{
			if (Resources != null)
			{
				// The resource must be an Icon; any other object type makes this cast throw.
				this.Icon = (Icon)Resources.GetObject(this.iconResourceKey);
			}
		}
		#endregion

		#region Errors
		/// <summary>
		/// Sets the error for the control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="error">The error to display.</param>
		protected void SetControlError(Control control, string error)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// The error argument is passed to Resources.GetString, and the result is what the user
			// sees.
			this.errorProvider.SetError(control, Resources.GetString(error));
			this.errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
		}

		/// <summary>
		/// Sets the error for the control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="prefix">The error prefix.</param>
		/// <param name="error">The error to display.</param>
		protected void SetControlError(Control control, string prefix, string error)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			SetControlError(control, prefix, error, ErrorIconAlignment.MiddleLeft);
		}

		/// <summary>
		/// Sets the error for the control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="prefix">The error prefix.</param>
		/// <param name="error">The error.</param>
		/// <param name="alignment">The alignment.</param>
		protected void SetControlError(Control control, string prefix, string error, ErrorIconAlignment alignment)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			this.errorProvider.SetError(control, Resources.GetString(prefix, error));
			this.errorProvider.SetIconAlignment(control, alignment);
		}

		/// <summary>
		/// Clears the control error.
		/// </summary>
		/// <param name="control">The control.</param>
		protected void ClearControlError(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// An empty string removes the error icon from the control.
			this.errorProvider.SetError(control, String.Empty);
		}
		#endregion

		#region CommandManager

		/// <summary>
		/// Gets the command manager for this form.
		/// </summary>
		/// <value>A <see cref="CommandManager"/> container that contains commands for this form.</value>
		public CommandManager CommandManager
		{
			get
			{
				return this.commandManager;
			}
		}

		private void InitializeCommandManager()
		{
			this.commandManager = new CommandManager(true, new WindowsFormsHierarchyProvider(this));
		}

		#endregion

		#region Designer

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.localization = new JALLELIX.Windows.Forms.LocalizationExtender();
			this.commands = new JALLELIX.Windows.Forms.CommandExtender();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// FormBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "FormBase";
			this.localization.SetResourceKey(this, null);
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
