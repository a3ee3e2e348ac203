/*
 * Base form that connects a HelpProvider to a per-language compiled help file. OnLoad turns help
 * on only when resources are present and the file exists beside the executing assembly. Pressing
 * help then raises HelpPageRequested, after which OnHelpRequested points the provider at the
 * HelpPage topic, or at the table of contents when no page is set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Provides a dialog base for the shell application
	/// </summary>
	public class DialogBase : JALLELIX.Windows.Forms.DialogBase
	{
		/// <summary>
		/// Backing delegate for HelpPageRequested; it is raised before HelpPage is read, so
		/// handlers can still set the page.
		/// </summary>
		private EventHandler onHelpPageRequested;
		private string helpPage;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.HelpProvider helpProvider;

		#region CTOR

		/// <summary>
		/// Creates a new <see cref="DialogBase"/>
		/// </summary>
		public DialogBase()
		{
			InitializeComponent();
		}

		#endregion

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// Skipped without resources, because HelpFile reads the current culture from them.
			if( FormBase.Resources != null )
			{
				String path = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
				// Returning leaves show-help off, so OnHelpRequested skips all provider setup.
				if( !File.Exists( Path.Combine( path, HelpFile ) ) )
					return;

				helpProvider.HelpNamespace = HelpFile;
				helpProvider.SetShowHelp( this, true );
			}
		}

		protected override void OnHelpRequested( HelpEventArgs hevent )
		{
			if( helpProvider.GetShowHelp( this ) )
			{
				if( onHelpPageRequested != null )
					onHelpPageRequested( this, EventArgs.Empty );

				if( !String.IsNullOrEmpty( HelpPage ) )
				{
					helpProvider.SetHelpKeyword( this, HelpPage );
					helpProvider.SetHelpNavigator( this, HelpNavigator.Topic );
				}
				else
				{
					helpProvider.SetHelpNavigator( this, HelpNavigator.TableOfContents );
				}
			}

			base.OnHelpRequested( hevent );
		}

		#region Properties

		/// <summary>
		/// Gets the filename of the help file
		/// </summary>
		[Localizable( false )]
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public virtual String HelpFile
		{
			get
			{
				if( !DesignMode )
				{
					// For example, a configured name "Manual" and a French culture give
					// "Manual.fr.chm"; design mode gets an empty name.
					String name = Service.ESignSection.HelpFile + "." + FormBase.Resources.CurrentCulture.TwoLetterISOLanguageName;
					return name + ".chm";
				}
				return String.Empty;
			}
		}

		/// <summary>
		/// Occurs when a help page is being requested
		/// </summary>
		public event EventHandler HelpPageRequested
		{
			add
			{
				onHelpPageRequested += value;
			}
			remove
			{
				onHelpPageRequested -= value;
			}
		}

		/// <summary>
		/// Gets or sets the help page this form is related to
		/// </summary>
		public virtual String HelpPage
		{
			get
			{
				return helpPage;
			}
			set
			{
				helpPage = value;
			}
		}


		/// <summary>
		/// Gets a reference to the <see cref="Service"/>
		/// </summary>
		protected static Service Service
		{
			get
			{
				// Looked up from the service container on every access, not cached.
				return JALLELIX.ServiceContainer.Get<Service>();
			}
		}

		#endregion

		#region Designer

		private void InitializeComponent()
		{
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.commands.SetCommand( this.ButtonOK, null );
			this.localization.SetResourceKey( this.ButtonOK, "Button_OK" );
			// 
			// ButtonCancel
			// 
			this.commands.SetCommand( this.ButtonCancel, null );
			this.localization.SetResourceKey( this.ButtonCancel, "Button_Cancel" );
			// 
			// DialogBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 292, 266 );
			this.Name = "DialogBase";
			this.localization.SetResourceKey( this, null );
			this.Text = "DialogBase";
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout( false );

		}

		#endregion

		/// <summary>
		/// Cleanup
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
		}
	}
}
