/*
 * Collects a PKCS#12 file path, its password, a token PIN and a token of the library set in
 * PKCS11Library. OnLoad fills the token list from the store. OnValidateOk checks the inputs, reads
 * the certificate and its RSA private key from the file, and imports both onto the chosen token
 * through the same Pkcs11Store. Each failure it catches shows a localized message, focuses the
 * field at fault and cancels the OK, so the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Imports a certificate with its private key from a PKCS#12 (.pfx, .p12) file onto a token
	/// of a PKCS#11 library; OK does the import and stays open when it fails.
	/// </summary>
	public class CertificateImporterDialog : DialogBase
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbl_File;
		private System.Windows.Forms.TextBox txt_File;
		private System.Windows.Forms.Button btn_Browse;
		private System.Windows.Forms.Label lbl_Password;
		private System.Windows.Forms.TextBox txt_Password;
		private System.Windows.Forms.Label lbl_PinCode;
		private System.Windows.Forms.TextBox txt_PinCode;
		private System.Windows.Forms.Label lbl_Token;
		private System.Windows.Forms.ComboBox cmb_Token;
		private string pkcs11Library;
		/// <summary>
		/// One store serves both OnLoad, which loads the library and returns its token names, and
		/// the import. PKCS11Library must therefore be set before the dialog loads; if it is set
		/// later, the token list stays empty and OK is refused with TokenNotSelected.
		/// </summary>
		private Pkcs11Store store = new Pkcs11Store();

		public CertificateImporterDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The PKCS#11 library whose token receives the certificate.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string PKCS11Library
		{
			get { return pkcs11Library; }
			set { pkcs11Library = value; }
		}

		/// <summary>
		/// Lists the tokens of the library; the first is chosen.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			if( !String.IsNullOrEmpty( pkcs11Library ) )
			{
				cmb_Token.Items.AddRange( store.LoadLibrary( pkcs11Library ) );
				if( cmb_Token.Items.Count > 0 )
					cmb_Token.SelectedIndex = 0;
			}
		}

		private void Browse_Click( object sender, EventArgs e )
		{
			using( OpenFileDialog dialog = new OpenFileDialog() )
			{
				dialog.Multiselect = false;
				dialog.Filter = Resources.GetString( "DialogFilter_", "Pkcs12" );
				if( dialog.ShowDialog( this ) == DialogResult.OK )
					txt_File.Text = dialog.FileName;
			}
		}

		/// <summary>
		/// The import runs here so that a wrong password or PIN keeps the dialog open.
		/// </summary>
		protected override void OnValidateOk( CancelEventArgs args )
		{
			base.OnValidateOk( args );

			// The checks stop at the first failure. The password is not checked here, because
			// loading the file below reports a wrong one.
			if( String.IsNullOrEmpty( txt_File.Text ) || !System.IO.File.Exists( txt_File.Text ) )
			{
				MessageWindow.ShowLocalized( this, "Error_", "InputFileNotFound", "InputFileNotFound_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				txt_File.Focus();
				args.Cancel = true;
				return;
			}
			if( cmb_Token.SelectedIndex == -1 )
			{
				MessageWindow.ShowLocalized( this, "Error_", "TokenNotSelected", "TokenNotSelected_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				cmb_Token.Focus();
				args.Cancel = true;
				return;
			}
			if( String.IsNullOrEmpty( txt_PinCode.Text ) )
			{
				MessageWindow.ShowLocalized( this, "Error_", "PinCodeNotSpecified", "PinCodeNotSpecified_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				txt_PinCode.Focus();
				args.Cancel = true;
				return;
			}

			X509Certificate2 pfx = null;
			RSAParameters key;
			try
			{
				// Exportable is needed because ExportParameters(true) reads the private
				// parameters. A wrong password, a missing key (null PrivateKey) and a non-RSA key
				// (failed cast) all land in the catch below as InvalidPkcs12File.
				pfx = new X509Certificate2( txt_File.Text, txt_Password.Text, X509KeyStorageFlags.Exportable );
				key = ( (RSA)pfx.PrivateKey ).ExportParameters( true );
			}
			catch( Exception )
			{
				MessageWindow.ShowLocalized( this, "Error_", "InvalidPkcs12File", "InvalidPkcs12File_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				txt_Password.Focus();
				args.Cancel = true;
				return;
			}

			// The store takes the PIN as a SecureString, so one is built character by character
			// from the text box.
			SecureString pin = new SecureString();
			foreach( char c in txt_PinCode.Text )
				pin.AppendChar( c );

			try
			{
				// Only WrongPINException is caught here, so any other import error passes out of
				// OnValidateOk.
				store.ImportCertificate( (string)cmb_Token.SelectedItem, new JALLELIX.Security.Cryptography.X509.X509Certificate( pfx.RawData ), key, pin );
			}
			catch( WrongPINException )
			{
				MessageWindow.ShowLocalized( this, "Error_", "WrongPinCode", "WrongPinCode_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
				txt_PinCode.Focus();
				args.Cancel = true;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lbl_File = new System.Windows.Forms.Label();
			this.txt_File = new System.Windows.Forms.TextBox();
			this.btn_Browse = new System.Windows.Forms.Button();
			this.lbl_Password = new System.Windows.Forms.Label();
			this.txt_Password = new System.Windows.Forms.TextBox();
			this.lbl_PinCode = new System.Windows.Forms.Label();
			this.txt_PinCode = new System.Windows.Forms.TextBox();
			this.lbl_Token = new System.Windows.Forms.Label();
			this.cmb_Token = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point( 232, 147 );
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point( 313, 147 );
			// 
			// lbl_File
			// 
			this.lbl_File.Location = new System.Drawing.Point( 12, 17 );
			this.lbl_File.Name = "lbl_File";
			this.localization.SetResourceKey( this.lbl_File, "Label_CertificateFile" );
			this.lbl_File.Size = new System.Drawing.Size( 100, 23 );
			this.lbl_File.TabIndex = 2;
			this.lbl_File.Text = "Certificate file";
			// 
			// txt_File
			// 
			this.txt_File.Location = new System.Drawing.Point( 118, 14 );
			this.txt_File.Name = "txt_File";
			this.txt_File.Size = new System.Drawing.Size( 189, 21 );
			this.txt_File.TabIndex = 3;
			// 
			// btn_Browse
			// 
			this.commands.SetCommand( this.btn_Browse, null );
			this.btn_Browse.Location = new System.Drawing.Point( 313, 13 );
			this.btn_Browse.Name = "btn_Browse";
			this.localization.SetResourceKey( this.btn_Browse, "Button_Browse" );
			this.btn_Browse.Size = new System.Drawing.Size( 75, 23 );
			this.btn_Browse.TabIndex = 4;
			this.btn_Browse.Text = "Browse";
			this.btn_Browse.UseVisualStyleBackColor = true;
			this.btn_Browse.Click += new System.EventHandler( this.Browse_Click );
			// 
			// lbl_Password
			// 
			this.lbl_Password.Location = new System.Drawing.Point( 12, 46 );
			this.lbl_Password.Name = "lbl_Password";
			this.localization.SetResourceKey( this.lbl_Password, "Label_CertificatePassword" );
			this.lbl_Password.Size = new System.Drawing.Size( 100, 23 );
			this.lbl_Password.TabIndex = 5;
			this.lbl_Password.Text = "File password";
			// 
			// txt_Password
			// 
			this.txt_Password.Location = new System.Drawing.Point( 118, 43 );
			this.txt_Password.Name = "txt_Password";
			this.txt_Password.Size = new System.Drawing.Size( 189, 21 );
			this.txt_Password.TabIndex = 6;
			this.txt_Password.UseSystemPasswordChar = true;
			// 
			// lbl_PinCode
			// 
			this.lbl_PinCode.Location = new System.Drawing.Point( 12, 75 );
			this.lbl_PinCode.Name = "lbl_PinCode";
			this.localization.SetResourceKey( this.lbl_PinCode, "Label_PinCode" );
			this.lbl_PinCode.Size = new System.Drawing.Size( 100, 23 );
			this.lbl_PinCode.TabIndex = 7;
			this.lbl_PinCode.Text = "Pin Code";
			// 
			// txt_PinCode
			// 
			this.txt_PinCode.Location = new System.Drawing.Point( 118, 72 );
			this.txt_PinCode.Name = "txt_PinCode";
			this.txt_PinCode.Size = new System.Drawing.Size( 189, 21 );
			this.txt_PinCode.TabIndex = 8;
			this.txt_PinCode.UseSystemPasswordChar = true;
			// 
			// lbl_Token
			// 
			this.lbl_Token.Location = new System.Drawing.Point( 12, 104 );
			this.lbl_Token.Name = "lbl_Token";
			this.localization.SetResourceKey( this.lbl_Token, "Label_Token" );
			this.lbl_Token.Size = new System.Drawing.Size( 100, 23 );
			this.lbl_Token.TabIndex = 9;
			this.lbl_Token.Text = "Token";
			// 
			// cmb_Token
			// 
			this.cmb_Token.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmb_Token.Location = new System.Drawing.Point( 118, 101 );
			this.cmb_Token.Name = "cmb_Token";
			this.cmb_Token.Size = new System.Drawing.Size( 189, 21 );
			this.cmb_Token.TabIndex = 10;
			// 
			// CertificateImporterDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 400, 182 );
			this.Controls.Add( this.cmb_Token );
			this.Controls.Add( this.lbl_Token );
			this.Controls.Add( this.txt_PinCode );
			this.Controls.Add( this.lbl_PinCode );
			this.Controls.Add( this.txt_Password );
			this.Controls.Add( this.lbl_Password );
			this.Controls.Add( this.btn_Browse );
			this.Controls.Add( this.txt_File );
			this.Controls.Add( this.lbl_File );
			this.IconResourceKey = "certificate";
			this.Name = "CertificateImporterDialog";
			this.localization.SetResourceKey( this, "Caption_CertificateImporterDialog" );
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Certificate";
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
