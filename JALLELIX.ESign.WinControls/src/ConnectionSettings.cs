/*
 * Edits the application's system.net default proxy settings through four mutually exclusive radio
 * modes: direct connection, auto-detect, a manual proxy with port and bypass list, or a proxy
 * script address. On load, Initialize copies the configuration section into the controls and
 * stores a text fingerprint of them. HasChanged and NeedsRestart compare that stored fingerprint
 * with a freshly built one. ValidateSettings checks the manual and script fields and should
 * succeed before UpdateSettings is called, because UpdateSettings writes the controls back into
 * the section and builds the script address with the Uri constructor, which throws on bad input.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	public class ConnectionSettings : UserControlBase
	{
		/// <summary>
		/// Fingerprint from GenerateValue, taken right after Initialize fills the controls; it
		/// stays null in design mode, which makes HasChanged report false.
		/// </summary>
		private String initializedValue;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Create a new <see cref="ConnectionSettings"/>
		/// </summary>
		public ConnectionSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets the help page this form is related to
		/// </summary>
		public override string HelpPage
		{
            get { return "HowToDoConnectionSettings.html"; }
		}


		private void ManualConfigure_CheckedChanged( object sender, EventArgs e )
		{
			// CheckedChanged fires both for the button being checked and for the one being
			// unchecked, so this same handler also disables the manual fields when another mode is
			// picked.
			lbl_ProxyAddress.Enabled = rdb_ManualConfigure.Checked;
			txt_ProxyServer.Enabled = rdb_ManualConfigure.Checked;

			lbl_ProxyPort.Enabled = rdb_ManualConfigure.Checked;
			num_PortNumber.Enabled = rdb_ManualConfigure.Checked;

			lbl_DoNotUseProxy.Enabled = rdb_ManualConfigure.Checked;
			lbl_UseSemicolon.Enabled = rdb_ManualConfigure.Checked;
			txt_ByPassList.Enabled = rdb_ManualConfigure.Checked;

			if( rdb_ManualConfigure.Checked )
				txt_ProxyServer.Focus();
		}

		private void ProxyScriptUrl_CheckedChanged( object sender, EventArgs e )
		{
			lbl_ScriptAddress.Enabled = rdb_ProxyScriptUrl.Checked;
			txt_ScriptAddress.Enabled = rdb_ProxyScriptUrl.Checked;

			if( rdb_ProxyScriptUrl.Checked )
				txt_ScriptAddress.Focus();
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// Reading configuration here rather than in the constructor lets the DesignMode check
			// in Initialize see the control's site, which is not yet set during construction.
			Initialize();
		}

		private void Initialize()
		{
			// Visual studio is a idiot ! :(
			if( !DesignMode )
			{
				System.Net.Configuration.NetSectionGroup sectionGroup = Service.Configuration.GetSectionGroup( "system.net" ) as System.Net.Configuration.NetSectionGroup;

				// Modes are tried in a fixed priority: auto-detect, then a manual address, then a
				// script location; if none applies, the designer default, direct connection, stays
				// checked. Setting Checked fires the CheckedChanged handlers, which enable the
				// matching fields.
				if( sectionGroup.DefaultProxy.Proxy.AutoDetect == System.Net.Configuration.ProxyElement.AutoDetectValues.True )
				{
					rdb_AutoDetect.Checked = true;
				}
				else if( sectionGroup.DefaultProxy.Proxy.ProxyAddress != null )
				{
					rdb_ManualConfigure.Checked = true;

					txt_ProxyServer.Text = sectionGroup.DefaultProxy.Proxy.ProxyAddress.Host;
					// The port must fit the 0 to 65000 range given to num_PortNumber in
					// InitializeComponent; a proxy address without an explicit port yields the
					// scheme default, such as 80 for http.
					num_PortNumber.Value = sectionGroup.DefaultProxy.Proxy.ProxyAddress.Port;

					String seperator = String.Empty;
					// Entries are joined with semicolons, the separator UpdateSettings splits on:
					// two entries "a" and "b" give "a;b".
					foreach( System.Net.Configuration.BypassElement element in sectionGroup.DefaultProxy.BypassList )
					{
						txt_ByPassList.Text += seperator + element.Address;
						seperator = ";";
					}
				}
				else if( sectionGroup.DefaultProxy.Proxy.ScriptLocation != null )
				{
					rdb_ProxyScriptUrl.Checked = true;
					txt_ScriptAddress.Text = sectionGroup.DefaultProxy.Proxy.ScriptLocation.ToString();
				}

				// Taken after every field is set, so HasChanged stays false until the user edits
				// something.
				initializedValue = GenerateValue();
			}
		}

		/// <summary>
		/// Fingerprint of the chosen button's name, proxy server, port, script address and bypass list. Manual
		/// mode with "proxy" and 8080 gives "rdb_ManualConfigureproxy8080".
		/// </summary>
		private String GenerateValue()
		{
			StringBuilder value = new StringBuilder();

			RadioButton[] buttons = new RadioButton[] { rdb_DirectConnection, rdb_ProxyScriptUrl, rdb_ManualConfigure, rdb_AutoDetect };
			// Only the first checked button counts; all four sit in the same container, so
			// WinForms lets at most one be checked.
			foreach( RadioButton button in buttons )
				if( button.Checked )
				{
					value.Append( button.Name );
					break;
				}

			// Fields of all modes are appended whatever mode is chosen, so text typed in manual
			// mode and left behind after switching away still makes HasChanged true.
			value.Append( txt_ProxyServer.Text );
			value.Append( num_PortNumber.Value );
			value.Append( txt_ScriptAddress.Text );
			value.Append( txt_ByPassList.Text );

			return value.ToString();
		}

		/// <summary>
		/// Gets wheter the settings were changed
		/// </summary>
		public bool HasChanged
		{
			get
			{
				// Null means Initialize did not get past its design-mode check, so there is no
				// baseline to compare against.
				if( initializedValue == null )
					return false;

				return initializedValue != GenerateValue();
			}
		}

		/// <summary>
		/// Gets whether the application needs a restart
		/// </summary>
		public bool NeedsRestart
		{
			get
			{
				// Any detected change is reported as needing a restart; no field is exempt.
				return HasChanged;
			}
		}

		/// <summary>
		/// Validates the current settings
		/// </summary>
		/// <returns>True if the settings are valid</returns>
		public bool ValidateSettings()
		{
			// Direct connection and auto-detect have no fields and always pass. Checks stop at the
			// first failure, which shows one localized message and focuses the offending control.
			bool valid = true;

			if( rdb_ManualConfigure.Checked )
			{
				// An empty server is reported before the port; port 0, the initial value of
				// num_PortNumber, counts as unset.
				if( String.IsNullOrEmpty( txt_ProxyServer.Text ) )
				{
					MessageWindow.ShowLocalized( this as IWin32Window, "Error_", "AddressNotSpecified", "AddressNotSpecified_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
					valid = false;
					txt_ProxyServer.Focus();
				}
				else if( num_PortNumber.Value == 0 )
				{
					MessageWindow.ShowLocalized( this as IWin32Window, "Error_", "PortNotSpecified", "PortNotSpecified_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
					valid = false;
					num_PortNumber.Focus();
				}
				else
				{
					Uri uri = null;
					bool validUri = Uri.TryCreate( String.Format( "http://{0}:{1}", txt_ProxyServer.Text, num_PortNumber.Value ), UriKind.Absolute, out uri );
					if( !validUri )
					{
						MessageWindow.ShowLocalized( this as IWin32Window, "Error_", "InvalidAddressFormat", "InvalidAddressFormat_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
						valid = false;
						txt_ProxyServer.Focus();
					}
				}
			}
			else if( rdb_ProxyScriptUrl.Checked )
			{
				if( String.IsNullOrEmpty( txt_ScriptAddress.Text ) )
				{
					MessageWindow.ShowLocalized( this as IWin32Window, "Error_", "AddressNotSpecified", "AddressNotSpecified_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
					valid = false;
					txt_ScriptAddress.Focus();
				}
				else
				{
					Uri uri = null;
					// The address must be absolute, so a bare file name such as "proxy.pac" is
					// rejected.
					bool validUri = Uri.TryCreate( txt_ScriptAddress.Text, UriKind.Absolute, out uri );
					if( !validUri )
					{
						MessageWindow.ShowLocalized( this as IWin32Window, "Error_", "InvalidAddressFormat", "InvalidAddressFormat_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
						valid = false;
						txt_ScriptAddress.Focus();
					}
				}
			}

			return valid;
		}

		/// <summary>
		/// Modifies the application configuration to reflect the new settings
		/// </summary>
		public void UpdateSettings()
		{
			System.Net.Configuration.NetSectionGroup sectionGroup = Service.Configuration.GetSectionGroup( "system.net" ) as System.Net.Configuration.NetSectionGroup;

			// Reset the settings
			if( sectionGroup.DefaultProxy.SectionInformation.GetRawXml() != null )
				sectionGroup.DefaultProxy.SectionInformation.SetRawXml( null );

			sectionGroup.DefaultProxy.UseDefaultCredentials = true;

			if( rdb_DirectConnection.Checked )
			{
				sectionGroup.DefaultProxy.Proxy.UseSystemDefault = System.Net.Configuration.ProxyElement.UseSystemDefaultValues.False;
			}
			else if( rdb_AutoDetect.Checked )
			{
				sectionGroup.DefaultProxy.Proxy.AutoDetect = System.Net.Configuration.ProxyElement.AutoDetectValues.True;
			}
			else if( rdb_ManualConfigure.Checked )
			{
				Uri uri = null;
				// The parse result is not checked here; this relies on ValidateSettings having
				// accepted the same string.
				Uri.TryCreate( String.Format( "http://{0}:{1}", txt_ProxyServer.Text, num_PortNumber.Value ), UriKind.Absolute, out uri );
				sectionGroup.DefaultProxy.Proxy.ProxyAddress = uri;

				// Trimming here makes a whitespace-only list add nothing.
				if( !String.IsNullOrEmpty( txt_ByPassList.Text.Trim() ) )
				{
					// Empty entries are dropped but the others are kept untrimmed: "a;;b;" gives
					// "a" and "b", while "a; b" keeps " b" with its leading space.
					String[] addresses = txt_ByPassList.Text.Split( new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
					foreach( String addr in addresses )
					{
						sectionGroup.DefaultProxy.BypassList.Add( new System.Net.Configuration.BypassElement( addr ) );
					}
				}

				// In manual mode, local addresses bypass the proxy whatever the list holds.
				sectionGroup.DefaultProxy.Proxy.BypassOnLocal = System.Net.Configuration.ProxyElement.BypassOnLocalValues.True;
			}
			else if( rdb_ProxyScriptUrl.Checked )
			{
				// The Uri constructor throws UriFormatException for text that ValidateSettings
				// would reject, so that check must run first.
				sectionGroup.DefaultProxy.Proxy.ScriptLocation = new Uri( txt_ScriptAddress.Text );
			}
		}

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

		#region Designer

		/// <summary>
		/// The designer starts with direct connection checked and all manual and script fields
		/// disabled; only the manual and script buttons get CheckedChanged handlers, since the
		/// other two modes have no fields to toggle.
		/// </summary>
		private void InitializeComponent()
		{
			this.rdb_DirectConnection = new System.Windows.Forms.RadioButton();
			this.rdb_AutoDetect = new System.Windows.Forms.RadioButton();
			this.rdb_ManualConfigure = new System.Windows.Forms.RadioButton();
			this.rdb_ProxyScriptUrl = new System.Windows.Forms.RadioButton();
			this.txt_ProxyServer = new System.Windows.Forms.TextBox();
			this.lbl_ProxyAddress = new System.Windows.Forms.Label();
			this.lbl_ProxyPort = new System.Windows.Forms.Label();
			this.lbl_ScriptAddress = new System.Windows.Forms.Label();
			this.txt_ScriptAddress = new System.Windows.Forms.TextBox();
			this.num_PortNumber = new System.Windows.Forms.NumericUpDown();
			this.lbl_UseSemicolon = new System.Windows.Forms.Label();
			this.lbl_DoNotUseProxy = new System.Windows.Forms.Label();
			this.txt_ByPassList = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_PortNumber)).BeginInit();
			this.SuspendLayout();
			// 
			// rdb_DirectConnection
			// 
			this.commands.SetCommand( this.rdb_DirectConnection, null );
			this.rdb_DirectConnection.Checked = true;
			this.rdb_DirectConnection.Location = new System.Drawing.Point( 15, 15 );
			this.rdb_DirectConnection.Name = "rdb_DirectConnection";
			this.localization.SetResourceKey( this.rdb_DirectConnection, "Label_DirectConnection" );
			this.rdb_DirectConnection.Size = new System.Drawing.Size( 334, 24 );
			this.rdb_DirectConnection.TabIndex = 0;
			this.rdb_DirectConnection.TabStop = true;
			this.rdb_DirectConnection.Text = "Direct connection to the internet";
			this.rdb_DirectConnection.UseVisualStyleBackColor = true;
			// 
			// rdb_AutoDetect
			// 
			this.commands.SetCommand( this.rdb_AutoDetect, null );
			this.rdb_AutoDetect.Location = new System.Drawing.Point( 15, 45 );
			this.rdb_AutoDetect.Name = "rdb_AutoDetect";
			this.localization.SetResourceKey( this.rdb_AutoDetect, "Label_AutoDetectProxy" );
			this.rdb_AutoDetect.Size = new System.Drawing.Size( 334, 24 );
			this.rdb_AutoDetect.TabIndex = 1;
			this.rdb_AutoDetect.Text = "Auto-detect proxy settings for this network";
			this.rdb_AutoDetect.UseVisualStyleBackColor = true;
			// 
			// rdb_ManualConfigure
			// 
			this.commands.SetCommand( this.rdb_ManualConfigure, null );
			this.rdb_ManualConfigure.Location = new System.Drawing.Point( 15, 75 );
			this.rdb_ManualConfigure.Name = "rdb_ManualConfigure";
			this.localization.SetResourceKey( this.rdb_ManualConfigure, "Label_ManualProxyConfiguration" );
			this.rdb_ManualConfigure.Size = new System.Drawing.Size( 334, 24 );
			this.rdb_ManualConfigure.TabIndex = 2;
			this.rdb_ManualConfigure.Text = "Manual proxy configuration";
			this.rdb_ManualConfigure.UseVisualStyleBackColor = true;
			this.rdb_ManualConfigure.CheckedChanged += new System.EventHandler( this.ManualConfigure_CheckedChanged );
			// 
			// rdb_ProxyScriptUrl
			// 
			this.commands.SetCommand( this.rdb_ProxyScriptUrl, null );
			this.rdb_ProxyScriptUrl.Location = new System.Drawing.Point( 15, 227 );
			this.rdb_ProxyScriptUrl.Name = "rdb_ProxyScriptUrl";
			this.localization.SetResourceKey( this.rdb_ProxyScriptUrl, "Label_AutomaticProxyScript" );
			this.rdb_ProxyScriptUrl.Size = new System.Drawing.Size( 334, 24 );
			this.rdb_ProxyScriptUrl.TabIndex = 5;
			this.rdb_ProxyScriptUrl.Text = "Use automatic proxy configuration script";
			this.rdb_ProxyScriptUrl.UseVisualStyleBackColor = true;
			this.rdb_ProxyScriptUrl.CheckedChanged += new System.EventHandler( this.ProxyScriptUrl_CheckedChanged );
			// 
			// txt_ProxyServer
			// 
			this.txt_ProxyServer.Enabled = false;
			this.txt_ProxyServer.Location = new System.Drawing.Point( 108, 102 );
			this.txt_ProxyServer.Name = "txt_ProxyServer";
			this.txt_ProxyServer.Size = new System.Drawing.Size( 99, 20 );
			this.txt_ProxyServer.TabIndex = 3;
			// 
			// lbl_ProxyAddress
			// 
			this.lbl_ProxyAddress.Enabled = false;
			this.lbl_ProxyAddress.Location = new System.Drawing.Point( 48, 102 );
			this.lbl_ProxyAddress.Name = "lbl_ProxyAddress";
			this.localization.SetResourceKey( this.lbl_ProxyAddress, "Label_Address" );
			this.lbl_ProxyAddress.Size = new System.Drawing.Size( 54, 23 );
			this.lbl_ProxyAddress.TabIndex = 5;
			this.lbl_ProxyAddress.Text = "Address :";
			this.lbl_ProxyAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_ProxyPort
			// 
			this.lbl_ProxyPort.Enabled = false;
			this.lbl_ProxyPort.Location = new System.Drawing.Point( 220, 102 );
			this.lbl_ProxyPort.Name = "lbl_ProxyPort";
			this.localization.SetResourceKey( this.lbl_ProxyPort, "Label_Port" );
			this.lbl_ProxyPort.Size = new System.Drawing.Size( 40, 23 );
			this.lbl_ProxyPort.TabIndex = 6;
			this.lbl_ProxyPort.Text = "Port :";
			this.lbl_ProxyPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_ScriptAddress
			// 
			this.lbl_ScriptAddress.Enabled = false;
			this.lbl_ScriptAddress.Location = new System.Drawing.Point( 49, 257 );
			this.lbl_ScriptAddress.Name = "lbl_ScriptAddress";
			this.localization.SetResourceKey( this.lbl_ScriptAddress, "Label_Address" );
			this.lbl_ScriptAddress.Size = new System.Drawing.Size( 54, 23 );
			this.lbl_ScriptAddress.TabIndex = 9;
			this.lbl_ScriptAddress.Text = "Address :";
			this.lbl_ScriptAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txt_ScriptAddress
			// 
			this.txt_ScriptAddress.Enabled = false;
			this.txt_ScriptAddress.Location = new System.Drawing.Point( 109, 257 );
			this.txt_ScriptAddress.Name = "txt_ScriptAddress";
			this.txt_ScriptAddress.Size = new System.Drawing.Size( 214, 20 );
			this.txt_ScriptAddress.TabIndex = 6;
			// 
			// num_PortNumber
			// 
			this.num_PortNumber.Enabled = false;
			this.num_PortNumber.InterceptArrowKeys = false;
			this.num_PortNumber.Location = new System.Drawing.Point( 266, 102 );
			this.num_PortNumber.Maximum = new decimal( new int[] {
            65000,
            0,
            0,
            0} );
			this.num_PortNumber.Name = "num_PortNumber";
			this.num_PortNumber.Size = new System.Drawing.Size( 57, 20 );
			this.num_PortNumber.TabIndex = 4;
			// 
			// lbl_UseSemicolon
			// 
			this.lbl_UseSemicolon.Enabled = false;
			this.lbl_UseSemicolon.Location = new System.Drawing.Point( 49, 199 );
			this.lbl_UseSemicolon.Name = "lbl_UseSemicolon";
			this.localization.SetResourceKey( this.lbl_UseSemicolon, "Label_SeperateEntries" );
			this.lbl_UseSemicolon.Size = new System.Drawing.Size( 274, 23 );
			this.lbl_UseSemicolon.TabIndex = 28;
			this.lbl_UseSemicolon.Text = "Use semicolons ( ; ) to seperate entries.";
			this.lbl_UseSemicolon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_DoNotUseProxy
			// 
			this.lbl_DoNotUseProxy.Enabled = false;
			this.lbl_DoNotUseProxy.Location = new System.Drawing.Point( 49, 132 );
			this.lbl_DoNotUseProxy.Name = "lbl_DoNotUseProxy";
			this.localization.SetResourceKey( this.lbl_DoNotUseProxy, "Label_DoNotUseProxyServer" );
			this.lbl_DoNotUseProxy.Size = new System.Drawing.Size( 300, 23 );
			this.lbl_DoNotUseProxy.TabIndex = 27;
			this.lbl_DoNotUseProxy.Text = "Do not use proxy server for addresses beginning with:";
			this.lbl_DoNotUseProxy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txt_ByPassList
			// 
			this.txt_ByPassList.Enabled = false;
			this.txt_ByPassList.Location = new System.Drawing.Point( 52, 158 );
			this.txt_ByPassList.Multiline = true;
			this.txt_ByPassList.Name = "txt_ByPassList";
			this.txt_ByPassList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txt_ByPassList.Size = new System.Drawing.Size( 271, 38 );
			this.txt_ByPassList.TabIndex = 26;
			// 
			// ConnectionSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.lbl_UseSemicolon );
			this.Controls.Add( this.lbl_DoNotUseProxy );
			this.Controls.Add( this.txt_ByPassList );
			this.Controls.Add( this.num_PortNumber );
			this.Controls.Add( this.lbl_ScriptAddress );
			this.Controls.Add( this.txt_ScriptAddress );
			this.Controls.Add( this.lbl_ProxyPort );
			this.Controls.Add( this.lbl_ProxyAddress );
			this.Controls.Add( this.txt_ProxyServer );
			this.Controls.Add( this.rdb_ProxyScriptUrl );
			this.Controls.Add( this.rdb_ManualConfigure );
			this.Controls.Add( this.rdb_AutoDetect );
			this.Controls.Add( this.rdb_DirectConnection );
			this.Name = "ConnectionSettings";
			this.Size = new System.Drawing.Size( 363, 302 );
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_PortNumber)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		private System.Windows.Forms.RadioButton rdb_DirectConnection;
		private System.Windows.Forms.RadioButton rdb_AutoDetect;
		private System.Windows.Forms.RadioButton rdb_ManualConfigure;
		private System.Windows.Forms.RadioButton rdb_ProxyScriptUrl;
		private System.Windows.Forms.TextBox txt_ProxyServer;
		private System.Windows.Forms.Label lbl_ProxyAddress;
		private System.Windows.Forms.Label lbl_ProxyPort;
		private System.Windows.Forms.Label lbl_ScriptAddress;
		private System.Windows.Forms.TextBox txt_ScriptAddress;
		/// <summary>
		/// Its Maximum is 65000 and its minimum stays at the default 0, the value ValidateSettings
		/// rejects as unset.
		/// </summary>
		private System.Windows.Forms.NumericUpDown num_PortNumber;
		private System.Windows.Forms.Label lbl_UseSemicolon;
		private System.Windows.Forms.Label lbl_DoNotUseProxy;
		private System.Windows.Forms.TextBox txt_ByPassList;

		#endregion

	}
}
