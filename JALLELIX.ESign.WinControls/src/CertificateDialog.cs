/*
 * Hosts one CertificateList, anchored on all four sides so that it grows with the dialog above the
 * inherited OK and Cancel buttons. List hands it to the caller, and the dialog adds no behaviour
 * of its own.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// Shows the certificates of a token in a <see cref="CertificateList"/>; the caller fills List
	/// and handles its delete and import events.
	/// </summary>
	public class CertificateDialog : DialogBase
	{
		private System.ComponentModel.IContainer components = null;
		private CertificateList certificateList;

		public CertificateDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The list of the certificates shown.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public CertificateList List
		{
			get { return certificateList; }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Setting the list to child index 0 puts it at the front of the z-order, ahead of the
		/// inherited buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.certificateList = new JALLELIX.ESign.WinControls.CertificateList();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point( 292, 279 );
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point( 373, 279 );
			// 
			// certificateList
			// 
			this.certificateList.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right);
			this.certificateList.Location = new System.Drawing.Point( 12, 12 );
			this.certificateList.Name = "certificateList";
			this.certificateList.Size = new System.Drawing.Size( 436, 261 );
			this.certificateList.TabIndex = 2;
			// 
			// CertificateDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 460, 314 );
			this.Controls.Add( this.certificateList );
			this.IconResourceKey = "certificate";
			this.Name = "CertificateDialog";
			this.localization.SetResourceKey( this, "Caption_CertificateDialog" );
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Certificates";
			this.Controls.SetChildIndex( this.certificateList, 0 );
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout( false );
		}

		#endregion
	}
}
