/*
 * Hosts the settings pages as tabs of one OK/Cancel dialog and coordinates their validation and
 * saving. When OK is validated, the pages that report changes are checked in a fixed order, and
 * the first that fails cancels the OK and brings its tab forward. When OK is accepted, each
 * changed page saves itself and its restart flag is folded into NeedsRestart. Any saved General
 * change forces that flag to true. The Transfer tab is removed at construction when a Service is
 * present and the transfer settings report none.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	public class SettingsDialog : DialogBase
	{
		/// <summary>
		/// Only ever set from false to true, so a restart asked for by one page is never undone by
		/// a later page.
		/// </summary>
		private bool needsRestart = false;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tab_Settings;
		private System.Windows.Forms.TabPage page_Transfer;
		private System.Windows.Forms.TabPage page_License;
		private System.Windows.Forms.TabPage page_Connection;
		private System.Windows.Forms.TabPage page_General;
		private TransferSettings transferSettings;
		private LicenseInformation licenseInformation;
		private ConnectionSettings connectionSettings;
		private GeneralSettings generalSettings;
		private System.Windows.Forms.TabPage page_PKCS11;
		private PKCS11Settings pkcs11Settings;
		private System.Windows.Forms.TabPage page_TimeStamp;
		private TimeStampSettings timeStampSettings;

		public SettingsDialog()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must run after InitializeComponent, because it reads the pages that call creates.
			Initialize();
		}
		
		private void Initialize()
		{
			// When Service is null the Transfer tab stays, whatever HasTransfer reports.
			if( (Service != null) && !transferSettings.HasTransfer ) {
				tab_Settings.SuspendLayout();
				tab_Settings.TabPages.Remove( page_Transfer );
				tab_Settings.ResumeLayout( false );
			}
			ActiveControl = generalSettings;
		}

		protected override void OnValidateOk( System.ComponentModel.CancelEventArgs args )
		{
			// The page checks below run even if base validation has already set Cancel.
			base.OnValidateOk (args);
			// If we should validate PKCS#11?
			if( pkcs11Settings.HasChanged && !pkcs11Settings.ValidateSettings() ) {
				args.Cancel = true;
				tab_Settings.SelectedTab = page_PKCS11;
				return;
			}
			// If we should validate General?
			if( generalSettings.HasChanged && !generalSettings.ValidateSettings() ) {
				args.Cancel = true;
				tab_Settings.SelectedTab = page_General;
				return;
			}
			// If we should validate Connection?
			if( connectionSettings.HasChanged && !connectionSettings.ValidateSettings() ) {
				args.Cancel = true;
				tab_Settings.SelectedTab = page_Connection;
				return;
			}
			// If we should validate Transfer?
			if( transferSettings.HasChanged && !transferSettings.ValidateSettings() ) {
				// Transfer is checked last, so no return follows. TimeStamp and License are not
				// validated here.
				args.Cancel = true;
				tab_Settings.SelectedTab = page_Transfer;
			}
		}

		protected override void OnOkClick()
		{
			base.OnOkClick();
			// If PKCS#11 have changed, then save them
			if( pkcs11Settings.HasChanged ) {
				pkcs11Settings.UpdateSettings();
				if( !needsRestart ) {
					needsRestart = pkcs11Settings.NeedsRestart;
				}
			}
			// If Connection have changed, then save them
			if( connectionSettings.HasChanged ) {
				connectionSettings.UpdateSettings();
				if( !needsRestart ) {
					needsRestart = connectionSettings.NeedsRestart;
				}
			}
			// If General have changed, then save them
			if( generalSettings.HasChanged ) {
				generalSettings.UpdateSettings();
				// We always need to restart, beause the current window/host needs to be 
				// recreated in order to pick up DPI changes and changed texts...
				needsRestart = true;
			}
			// If Transfer have changed, then save them
			if( transferSettings.HasChanged ) {
				transferSettings.UpdateSettings();
				if( !needsRestart ) {
					needsRestart = transferSettings.NeedsRestart;
				}
			}
			// If TimeStamp have changed, then save them
			if( timeStampSettings.HasChanged ) {
				// Invalid time stamp settings are reported in a message box and left unsaved. The
				// pages saved above keep their changes.
				if( timeStampSettings.InvalidSettings ) {
					MessageWindow.ShowLocalized( this, "Error_", "TimeStampSettings", "TimeStampSettings_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				} else {
					timeStampSettings.UpdateSettings();
					if( !needsRestart ) {
						needsRestart = timeStampSettings.NeedsRestart;
					}
				}
			}
			// If General have changed, then save them
			if( generalSettings.HasChanged ) {
				generalSettings.UpdateSettings();
				// We always need to restart, beause the current window/host needs to be
				// recreated in order to pick up DPI changes and changed texts...
				if( !needsRestart ) {
					needsRestart = true;
				}
			}
		}
		
		/// <summary>
		/// Stays false until OnOkClick has saved a page that asks for a restart, or any General
		/// change.
		/// </summary>
		public bool NeedsRestart {
			get{ return needsRestart; }
		}

		/// <summary>
		/// Moves ActiveControl into the selected page's settings control. The PKCS#11 tab has no
		/// branch, so selecting it leaves ActiveControl unchanged.
		/// </summary>
		private void Settings_Selected( object sender, System.Windows.Forms.TabControlEventArgs e )
		{
			if( e.TabPage == page_General ) {
				ActiveControl = generalSettings;
			} else if( e.TabPage == page_Transfer ) {
				ActiveControl = transferSettings;
			} else if( e.TabPage == page_Connection ) {
				ActiveControl = connectionSettings;
			} else if( e.TabPage == page_License ) {
				ActiveControl = licenseInformation;
			} else if( e.TabPage == page_TimeStamp ) {
				ActiveControl = timeStampSettings;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tab_Settings = new System.Windows.Forms.TabControl();
			this.page_General = new System.Windows.Forms.TabPage();
			this.generalSettings = new JALLELIX.ESign.WinControls.GeneralSettings();
			this.page_Connection = new System.Windows.Forms.TabPage();
			this.connectionSettings = new JALLELIX.ESign.WinControls.ConnectionSettings();
			this.page_PKCS11 = new System.Windows.Forms.TabPage();
			this.pkcs11Settings = new JALLELIX.ESign.WinControls.PKCS11Settings();
			this.page_Transfer = new System.Windows.Forms.TabPage();
			this.transferSettings = new JALLELIX.ESign.WinControls.TransferSettings();
			this.page_License = new System.Windows.Forms.TabPage();
			this.licenseInformation = new JALLELIX.ESign.WinControls.LicenseInformation();
			this.page_TimeStamp = new System.Windows.Forms.TabPage();
			this.timeStampSettings = new JALLELIX.ESign.WinControls.TimeStampSettings();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.tab_Settings.SuspendLayout();
			this.page_General.SuspendLayout();
			this.page_Connection.SuspendLayout();
			this.page_PKCS11.SuspendLayout();
			this.page_Transfer.SuspendLayout();
			this.page_License.SuspendLayout();
			this.page_TimeStamp.SuspendLayout();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.commands.SetCommand( this.ButtonOK, null );
			this.ButtonOK.Location = new System.Drawing.Point(292, 359);
			this.localization.SetResourceKey( this.ButtonOK, "Button_OK" );
			// 
			// ButtonCancel
			// 
			this.commands.SetCommand( this.ButtonCancel, null );
			this.ButtonCancel.Location = new System.Drawing.Point(373, 359);
			this.localization.SetResourceKey( this.ButtonCancel, "Button_Cancel" );
			// 
			// tab_Settings
			// 
			this.tab_Settings.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right);
			this.tab_Settings.Controls.Add(this.page_General);
			this.tab_Settings.Controls.Add(this.page_Connection);
			this.tab_Settings.Controls.Add(this.page_PKCS11);
			this.tab_Settings.Controls.Add(this.page_Transfer);
			this.tab_Settings.Controls.Add(this.page_License);
			this.tab_Settings.Controls.Add(this.page_TimeStamp);
			this.tab_Settings.Location = new System.Drawing.Point(12, 12);
			this.tab_Settings.Name = "tab_Settings";
			this.tab_Settings.SelectedIndex = 0;
			this.tab_Settings.Size = new System.Drawing.Size(436, 341);
			this.tab_Settings.TabIndex = 2;
			this.tab_Settings.Selected += new System.Windows.Forms.TabControlEventHandler(this.Settings_Selected);
			// 
			// page_General
			// 
			this.page_General.Controls.Add(this.generalSettings);
			this.page_General.Location = new System.Drawing.Point(4, 22);
			this.page_General.Name = "page_General";
			this.localization.SetResourceKey( this.page_General, "Title_Tab.General" );
			this.page_General.Size = new System.Drawing.Size(428, 315);
			this.page_General.TabIndex = 4;
			this.page_General.Text = "General";
			this.page_General.UseVisualStyleBackColor = true;
			// 
			// generalSettings
			// 
			this.generalSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.generalSettings.HelpPage = "HowToDoLanguageSettings.html";
			this.generalSettings.Location = new System.Drawing.Point(0, 0);
			this.generalSettings.Name = "generalSettings";
			this.generalSettings.Size = new System.Drawing.Size(428, 315);
			this.generalSettings.TabIndex = 0;
			// 
			// page_Connection
			// 
			this.page_Connection.Controls.Add(this.connectionSettings);
			this.page_Connection.Location = new System.Drawing.Point(4, 22);
			this.page_Connection.Name = "page_Connection";
			this.localization.SetResourceKey( this.page_Connection, "Title_Tab.Connection" );
			this.page_Connection.Size = new System.Drawing.Size(428, 315);
			this.page_Connection.TabIndex = 3;
			this.page_Connection.Text = "Connection";
			this.page_Connection.UseVisualStyleBackColor = true;
			// 
			// connectionSettings
			// 
			this.connectionSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.connectionSettings.HelpPage = "HowToDoConnectionSettings.html";
			this.connectionSettings.Location = new System.Drawing.Point(0, 0);
			this.connectionSettings.Name = "connectionSettings";
			this.connectionSettings.Size = new System.Drawing.Size(428, 315);
			this.connectionSettings.TabIndex = 0;
			// 
			// page_PKCS11
			// 
			this.page_PKCS11.Controls.Add(this.pkcs11Settings);
			this.page_PKCS11.Location = new System.Drawing.Point(4, 22);
			this.page_PKCS11.Name = "page_PKCS11";
			this.localization.SetResourceKey( this.page_PKCS11, null );
			this.page_PKCS11.Size = new System.Drawing.Size(428, 315);
			this.page_PKCS11.TabIndex = 5;
			this.page_PKCS11.Text = "PKCS#11";
			this.page_PKCS11.UseVisualStyleBackColor = true;
			// 
			// pkcs11Settings
			// 
			this.pkcs11Settings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pkcs11Settings.HelpPage = null;
			this.pkcs11Settings.Location = new System.Drawing.Point(0, 0);
			this.pkcs11Settings.Name = "pkcs11Settings";
			this.pkcs11Settings.Size = new System.Drawing.Size(428, 315);
			this.pkcs11Settings.TabIndex = 0;
			// 
			// page_Transfer
			// 
			this.page_Transfer.Controls.Add(this.transferSettings);
			this.page_Transfer.Location = new System.Drawing.Point(4, 22);
			this.page_Transfer.Name = "page_Transfer";
			this.localization.SetResourceKey( this.page_Transfer, "Title_Tab.Transfer" );
			this.page_Transfer.Size = new System.Drawing.Size(428, 315);
			this.page_Transfer.TabIndex = 1;
			this.page_Transfer.Text = "Transfer";
			this.page_Transfer.UseVisualStyleBackColor = true;
			// 
			// transferSettings
			// 
			this.transferSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transferSettings.HelpPage = null;
			this.transferSettings.Location = new System.Drawing.Point(0, 0);
			this.transferSettings.Name = "transferSettings";
			this.transferSettings.Size = new System.Drawing.Size(428, 315);
			this.transferSettings.TabIndex = 0;
			// 
			// page_License
			// 
			this.page_License.Controls.Add(this.licenseInformation);
			this.page_License.Location = new System.Drawing.Point(4, 22);
			this.page_License.Name = "page_License";
			this.localization.SetResourceKey( this.page_License, "Title_Tab.License" );
			this.page_License.Size = new System.Drawing.Size(428, 315);
			this.page_License.TabIndex = 2;
			this.page_License.Text = "License";
			this.page_License.UseVisualStyleBackColor = true;
			// 
			// licenseInformation
			// 
			this.licenseInformation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.licenseInformation.HelpPage = "AboutCertificateLicenseCheck.html";
			this.licenseInformation.Location = new System.Drawing.Point(0, 0);
			this.licenseInformation.Name = "licenseInformation";
			this.licenseInformation.Size = new System.Drawing.Size(428, 315);
			this.licenseInformation.TabIndex = 0;
			// 
			// page_TimeStamp
			// 
			this.page_TimeStamp.Controls.Add(this.timeStampSettings);
			this.page_TimeStamp.Location = new System.Drawing.Point(4, 22);
			this.page_TimeStamp.Name = "page_TimeStamp";
			this.page_TimeStamp.Padding = new System.Windows.Forms.Padding(3);
			this.localization.SetResourceKey( this.page_TimeStamp, "Title_Tab.TimeStamp" );
			this.page_TimeStamp.Size = new System.Drawing.Size(428, 315);
			this.page_TimeStamp.TabIndex = 6;
			this.page_TimeStamp.Text = "Time Stamp";
			this.page_TimeStamp.UseVisualStyleBackColor = true;
			// 
			// timeStampSettings
			// 
			this.timeStampSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.timeStampSettings.HelpPage = null;
			this.timeStampSettings.Location = new System.Drawing.Point(0, 0);
			this.timeStampSettings.Name = "timeStampSettings";
			this.timeStampSettings.Size = new System.Drawing.Size(428, 315);
			this.timeStampSettings.TabIndex = 0;
			// 
			// SettingsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(460, 394);
			this.Controls.Add(this.tab_Settings);
			this.IconResourceKey = "settings";
			this.Name = "SettingsDialog";
			this.localization.SetResourceKey( this, "Caption_SettingsDialog" );
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.Controls.SetChildIndex(this.tab_Settings, 0);
			this.Controls.SetChildIndex(this.ButtonOK, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.tab_Settings.ResumeLayout(false);
			this.page_General.ResumeLayout(false);
			this.page_Connection.ResumeLayout(false);
			this.page_PKCS11.ResumeLayout(false);
			this.page_Transfer.ResumeLayout(false);
			this.page_License.ResumeLayout(false);
			this.page_TimeStamp.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
