/*
 * Collects a PIN in a masked text box: OnValidateOk blocks OK while the box is empty, and Pin
 * turns the text into a SecureString for the caller.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Asks for the PIN of a token; after OK, Pin holds it.
	/// </summary>
	public class PinDialog : DialogBase
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbl_PinCode;
		private System.Windows.Forms.TextBox txt_PinCode;

		public PinDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The PIN typed, copied into a new SecureString on each read.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public SecureString Pin
		{
			get
			{
				// A new instance is built on every read, so each caller owns and disposes its own
				// copy.
				SecureString pin = new SecureString();
				foreach( char c in txt_PinCode.Text )
				{
					pin.AppendChar( c );
				}
				// Read-only so the receiver cannot change the PIN it was given.
				pin.MakeReadOnly();
				return pin;
			}
		}

		protected override void OnValidateOk( CancelEventArgs args )
		{
			base.OnValidateOk( args );
			// Only an empty box is refused; any other text, even a single space, passes as a PIN.
			if( String.IsNullOrEmpty( txt_PinCode.Text ) )
			{
				MessageWindow.ShowLocalized( this, "Error_", "PinCodeNotSpecified", "PinCodeNotSpecified_Title", MessageBoxButtons.OK, MessageBoxIcon.Error );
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
			this.lbl_PinCode = new System.Windows.Forms.Label();
			this.txt_PinCode = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point( 124, 64 );
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point( 205, 64 );
			// 
			// lbl_PinCode
			// 
			this.lbl_PinCode.Location = new System.Drawing.Point( 12, 23 );
			this.lbl_PinCode.Name = "lbl_PinCode";
			this.localization.SetResourceKey( this.lbl_PinCode, "Label_PinCode" );
			this.lbl_PinCode.Size = new System.Drawing.Size( 100, 23 );
			this.lbl_PinCode.TabIndex = 2;
			this.lbl_PinCode.Text = "Pin Code";
			// 
			// txt_PinCode
			// 
			this.txt_PinCode.Location = new System.Drawing.Point( 118, 20 );
			this.txt_PinCode.Name = "txt_PinCode";
			this.txt_PinCode.Size = new System.Drawing.Size( 162, 21 );
			this.txt_PinCode.TabIndex = 3;
			this.txt_PinCode.UseSystemPasswordChar = true;
			// 
			// PinDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 292, 99 );
			this.Controls.Add( this.txt_PinCode );
			this.Controls.Add( this.lbl_PinCode );
			this.Name = "PinDialog";
			this.localization.SetResourceKey( this, "Caption_PinDialog" );
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Pin Code";
			this.Controls.SetChildIndex( this.lbl_PinCode, 0 );
			this.Controls.SetChildIndex( this.txt_PinCode, 0 );
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
