/*
 * Lets the user pick or type a server address, user name and password, loading choices from a
 * configuration section and writing the entries back to it. SetProperties fills the server list,
 * and choosing a server fills the other fields from that server's entry. ValidateProperties checks
 * the fields and, when an Authenticate handler is set, passes the address, name and a SHA-1
 * password string to it, cancelling on failure. UpdateProperties records the entries on the
 * matching or a new server and makes it the default. Both use the section passed to SetProperties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.ComponentModel;

namespace JALLELIX.Evnotia.WinControls
{
	using JALLELIX.Evnotia.WinControls.Configuration;
	using JALLELIX.Windows.Forms;
	
	/// <summary>
	/// Provides a user control to input user's information.
	/// </summary>
	public class UserLogon : JALLELIX.Windows.Forms.UserControlBase, JALLELIX.Windows.Forms.IPropertyContainer<Section>
	{
		#region Fields
		/// <summary>
		/// Shown on the toggle icon while the server row is visible, and collapseImage while it is
		/// hidden; both stay null when the resource manager is null.
		/// </summary>
		private Image expandImage;
		private Image collapseImage;
		/// <summary>
		/// Called by ValidateProperties after the empty-field checks pass; when null, no
		/// authentication is attempted.
		/// </summary>
		public AuthenticateHandler Authenticate;
		private Section section;
		#endregion		
		
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UserLogon"/> class.
		/// </summary>
		public UserLogon()
		{
			this.InitializeComponent();
			
			// Without a resource manager the icons and tooltip are skipped and the server row
			// stays visible.
			if(UserControlBase.Resources != null)
			{
				Bitmap image = (Bitmap)UserControlBase.Resources.GetObject("logon");
				image.MakeTransparent();
				ptb_Logon.Image = image;
				
				expandImage = (Image)UserControlBase.Resources.GetObject("expand");
				collapseImage = (Image)UserControlBase.Resources.GetObject("collapse");
				ptb_Collapse.Image = collapseImage;
				// Starts with the server address row hidden, matching the collapse icon set just
				// above.
				spc_User.Panel1Collapsed = true;
				
				this.ttp_ServerUrl.SetToolTip(ptb_Collapse, UserControlBase.Resources.GetString("Info_CollapseAddress"));
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Moves focus to the first empty field, in the order address, user name, password; when
		/// all three hold text, focus is left where it is.
		/// </summary>
		public void Focus()
		{
			if(string.IsNullOrEmpty(cmb_ServerUrl.Text))
			{
				this.cmb_ServerUrl.Focus();
			}
			else if(string.IsNullOrEmpty(txt_UserName.Text))
			{
				this.txt_UserName.Focus();
			}
			else if(string.IsNullOrEmpty(txt_Password.Text))
			{
				this.txt_Password.Focus();
			}
		}
		
		private void cmb_ServerUrl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clears the fields first, so a cleared selection leaves them empty.
			this.txt_UserName.Text = string.Empty;
			this.txt_Password.Text = string.Empty;
			this.ckb_KeepPassword.Checked = false;
			
			if(this.cmb_ServerUrl.SelectedItem != null)
			{
				ServerElement server = this.cmb_ServerUrl.SelectedItem as ServerElement;
				this.txt_UserName.Text = server.Username;
				// The stored value is the SHA-1 string written by UpdateProperties, not the typed
				// password.
				if(server.KeepPassword)
				{
					this.txt_Password.Text = server.Password;
				}
				ckb_KeepPassword.Checked = server.KeepPassword;
			}
			
			this.Focus();
		}
		
		private void ptb_Collapse_Click(object sender, System.EventArgs e)
		{
			spc_User.Panel1Collapsed = !spc_User.Panel1Collapsed;
			ptb_Collapse.Image = spc_User.Panel1Collapsed ? collapseImage : expandImage;
		}
		
		#endregion 
		

		#region Public methods
		
		public void SetEditing(bool enabled)
		{
			this.cmb_ServerUrl.Enabled = enabled;
			this.txt_UserName.Enabled = enabled;
			this.txt_Password.Enabled = enabled;
			this.ckb_KeepPassword.Enabled = enabled;
		}
		
		#region IPropertyPressenter interface
		public void SetProperties(Section view)
		{
			this.section = view;
			if(section != null)
			{
				// Stays -1 when no entry's Url equals the default server's, leaving nothing
				// selected; if several entries match, the last one wins.
				int index = -1;
				
				foreach(ServerElement server in section.Servers)
				{
					int i = this.cmb_ServerUrl.Items.Add(server);
					if(section.DefaultServer != null && section.DefaultServer.Url == server.Url)
					{
						index = i;
					}
				}
				
				// A changed selection raises SelectedIndexChanged, which fills the user fields
				// from the chosen entry.
				this.cmb_ServerUrl.SelectedIndex = index;
			}
		}
		
		public Section UpdateProperties()
		{
			if(this.section != null)
			{
				// Looks the server up by the combo text, so a typed address that is not in the
				// list becomes a new entry.
				ServerElement server = this.section.Servers.FindByUrl(this.cmb_ServerUrl.Text);
				if(server == null)
				{
					server = section.Servers.Add(this.cmb_ServerUrl.Text);
				}
				server.Username = this.txt_UserName.Text;
				// When the password was kept, the box holds the stored hash, so equal text means
				// unchanged and is not hashed again; differing text is hashed before it is stored.
				if(this.txt_Password.Text != server.Password) {server.Password = JALLELIX.HashingHelper.SHA1AsString(this.txt_Password.Text);}
				server.KeepPassword = this.ckb_KeepPassword.Checked;
				section.DefaultServer = server;
			}	
			
			return this.section;
		}
		
		public void ValidateProperties(CancelEventArgs e)
		{
			if(string.IsNullOrEmpty(this.cmb_ServerUrl.Text))
			{
				this.lbl_ErrorMessage.Visible = true;
				this.lbl_ErrorMessage.Text = UserControlBase.Resources.GetString("Error_SpecifyServerUrl");
				e.Cancel = true;
				this.cmb_ServerUrl.Focus();
			}
			else if(string.IsNullOrEmpty(this.txt_UserName.Text))
			{
				this.lbl_ErrorMessage.Visible = true;
				this.lbl_ErrorMessage.Text = UserControlBase.Resources.GetString("Error_SpecifyUsername");
				e.Cancel = true;
				this.txt_UserName.Focus();
			}
			else if(this.Authenticate != null)
			{
				ServerElement server = section.Servers.FindByUrl(this.cmb_ServerUrl.Text);
				string endPoint = this.cmb_ServerUrl.Text;
				string username = this.txt_UserName.Text;
				// Follows the same rule as UpdateProperties: text equal to the stored value is
				// already the hash and is sent as is. A newly typed password for a listed server
				// differs from its stored hash, so it is hashed.
				string password = server != null && server.Password == this.txt_Password.Text ? this.txt_Password.Text : JALLELIX.HashingHelper.SHA1AsString(this.txt_Password.Text);

				AuthenticateEventArgs args = new AuthenticateEventArgs(endPoint, username, password);
				this.Authenticate(this, args);

				// An expired password fails validation even when authentication succeeds; the
				// message comes from the resource key the handler sets.
				if (!args.Authenticated || args.PasswordExpired)
				{
					this.lbl_ErrorMessage.Visible = true;
					this.lbl_ErrorMessage.Text = UserControlBase.Resources.GetString(args.ErrorKey);
					e.Cancel = true;
				}
			}

			// Hides the error only when nothing cancelled, including a cancel the caller set
			// before this call.
			if(!e.Cancel)
			{
				this.lbl_ErrorMessage.Visible = false;
				this.lbl_ErrorMessage.Text = string.Empty;
			}
		}
		
		public event EventHandler<EventArgs> Change;
		
		/// <summary>
		/// Reports true on every call.
		/// </summary>
		public bool IsDirty
		{
			get { return (true); }
		}
		#endregion	
		#endregion 
		#region Non-public methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbl_ErrorMessage = new System.Windows.Forms.Label();
            this.ptb_Logon = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_UserName = new System.Windows.Forms.TextBox();
            this.cmb_ServerUrl = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ckb_KeepPassword = new System.Windows.Forms.CheckBox();
            this.spc_User = new System.Windows.Forms.SplitContainer();
            this.ptb_Collapse = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ttp_ServerUrl = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Logon)).BeginInit();
            this.spc_User.Panel1.SuspendLayout();
            this.spc_User.Panel2.SuspendLayout();
            this.spc_User.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Collapse)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_ErrorMessage
            // 
            this.lbl_ErrorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_ErrorMessage.ForeColor = System.Drawing.Color.Red;
            this.lbl_ErrorMessage.Location = new System.Drawing.Point(12, 143);
            this.lbl_ErrorMessage.Name = "lbl_ErrorMessage";
            this.localization.SetResourceKey(this.lbl_ErrorMessage, null);
            this.lbl_ErrorMessage.Size = new System.Drawing.Size(400, 31);
            this.lbl_ErrorMessage.TabIndex = 15;
            this.lbl_ErrorMessage.Text = "* Error Message";
            this.lbl_ErrorMessage.Visible = false;
            // 
            // ptb_Logon
            // 
            this.ptb_Logon.Location = new System.Drawing.Point(15, 36);
            this.ptb_Logon.Name = "ptb_Logon";
            this.ptb_Logon.Size = new System.Drawing.Size(48, 48);
            this.ptb_Logon.TabIndex = 14;
            this.ptb_Logon.TabStop = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 29);
            this.label3.Name = "label3";
            this.localization.SetResourceKey(this.label3, "Label_Password");
            this.label3.Size = new System.Drawing.Size(110, 20);
            this.label3.TabIndex = 13;
            this.label3.Text = "Password";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txt_Password
            // 
            this.txt_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_Password.Location = new System.Drawing.Point(124, 29);
            this.txt_Password.MaxLength = 10;
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.Size = new System.Drawing.Size(212, 20);
            this.txt_Password.TabIndex = 12;
            this.txt_Password.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 3);
            this.label2.Name = "label2";
            this.localization.SetResourceKey(this.label2, "Label_EmailUserName");
            this.label2.Size = new System.Drawing.Size(110, 20);
            this.label2.TabIndex = 11;
            this.label2.Text = "User Name (Email)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txt_UserName
            // 
            this.txt_UserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_UserName.Location = new System.Drawing.Point(124, 3);
            this.txt_UserName.MaxLength = 100;
            this.txt_UserName.Name = "txt_UserName";
            this.txt_UserName.Size = new System.Drawing.Size(212, 20);
            this.txt_UserName.TabIndex = 10;
            // 
            // cmb_ServerUrl
            // 
            this.cmb_ServerUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmb_ServerUrl.FormattingEnabled = true;
            this.cmb_ServerUrl.Location = new System.Drawing.Point(124, 3);
            this.cmb_ServerUrl.Name = "cmb_ServerUrl";
            this.cmb_ServerUrl.Size = new System.Drawing.Size(212, 21);
            this.cmb_ServerUrl.TabIndex = 9;
            this.cmb_ServerUrl.SelectedIndexChanged += new System.EventHandler(this.cmb_ServerUrl_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 3);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_ServerUrl");
            this.label1.Size = new System.Drawing.Size(110, 21);
            this.label1.TabIndex = 8;
            this.label1.Text = "Server Name";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ckb_KeepPassword
            // 
            this.commands.SetCommand(this.ckb_KeepPassword, null);
            this.ckb_KeepPassword.Location = new System.Drawing.Point(124, 52);
            this.ckb_KeepPassword.Name = "ckb_KeepPassword";
            this.localization.SetResourceKey(this.ckb_KeepPassword, "Label_KeepPassword");
            this.ckb_KeepPassword.Size = new System.Drawing.Size(104, 24);
            this.ckb_KeepPassword.TabIndex = 16;
            this.ckb_KeepPassword.Text = "Keep Password";
            this.ckb_KeepPassword.UseVisualStyleBackColor = true;
            // 
            // spc_User
            // 
            this.spc_User.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.spc_User.IsSplitterFixed = true;
            this.spc_User.Location = new System.Drawing.Point(76, 33);
            this.spc_User.Name = "spc_User";
            this.spc_User.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spc_User.Panel1
            // 
            this.spc_User.Panel1.Controls.Add(this.label1);
            this.spc_User.Panel1.Controls.Add(this.cmb_ServerUrl);
            // 
            // spc_User.Panel2
            // 
            this.spc_User.Panel2.Controls.Add(this.txt_Password);
            this.spc_User.Panel2.Controls.Add(this.ckb_KeepPassword);
            this.spc_User.Panel2.Controls.Add(this.txt_UserName);
            this.spc_User.Panel2.Controls.Add(this.label2);
            this.spc_User.Panel2.Controls.Add(this.label3);
            this.spc_User.Size = new System.Drawing.Size(339, 107);
            this.spc_User.SplitterDistance = 27;
            this.spc_User.SplitterWidth = 1;
            this.spc_User.TabIndex = 17;
            // 
            // ptb_Collapse
            // 
            this.ptb_Collapse.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.ptb_Collapse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ptb_Collapse.Location = new System.Drawing.Point(395, 14);
            this.ptb_Collapse.Name = "ptb_Collapse";
            this.ptb_Collapse.Size = new System.Drawing.Size(9, 12);
            this.ptb_Collapse.TabIndex = 18;
            this.ptb_Collapse.TabStop = false;
            this.ptb_Collapse.Click += new System.EventHandler(this.ptb_Collapse_Click);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.label4.Location = new System.Drawing.Point(84, 12);
            this.label4.Name = "label4";
            this.localization.SetResourceKey(this.label4, null);
            this.label4.Size = new System.Drawing.Size(328, 16);
            this.label4.TabIndex = 19;
            // 
            // ttp_ServerUrl
            // 
            this.ttp_ServerUrl.IsBalloon = true;
            // 
            // UserLogon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_ErrorMessage);
            this.Controls.Add(this.ptb_Collapse);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.spc_User);
            this.Controls.Add(this.ptb_Logon);
            this.Name = "UserLogon";
            this.Size = new System.Drawing.Size(418, 174);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Logon)).EndInit();
            this.spc_User.Panel1.ResumeLayout(false);
            this.spc_User.Panel2.ResumeLayout(false);
            this.spc_User.Panel2.PerformLayout();
            this.spc_User.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ptb_Collapse)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbl_ErrorMessage;
        private System.Windows.Forms.PictureBox ptb_Logon;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ckb_KeepPassword;
        private System.Windows.Forms.TextBox txt_Password;
        private System.Windows.Forms.TextBox txt_UserName;
        private System.Windows.Forms.ComboBox cmb_ServerUrl;
        private System.Windows.Forms.SplitContainer spc_User;
        private System.Windows.Forms.PictureBox ptb_Collapse;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolTip ttp_ServerUrl;
        #endregion
        #endregion
    }
}
