using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Provides the basic Dialog Box class. 
	/// </summary>
	public class DialogBase : FormBase
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Button for OK button.
		/// </summary>
		protected System.Windows.Forms.Button ButtonOK;
		/// <summary>
		/// Button for Cancel button.
		/// </summary>
		protected System.Windows.Forms.Button ButtonCancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogBase"/> class.
		/// </summary>
		public DialogBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Called before ok has been invoked..
		/// </summary>
		/// <param name="args">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected virtual void OnValidateOk(CancelEventArgs args)
		{
		}

		/// <summary>
		/// Called when the OK button is  clicked.
		/// </summary>
		protected virtual void OnOkClick() 
		{
		}

		/// <summary>
		/// Called when cancel has been clicked.
		/// </summary>
		/// <param name="args">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCancelClick(CancelEventArgs args)
		{
		}

		/// <summary>
		/// Validation runs before OnOkClick; the form closes with DialogResult.OK only when it
		/// passes.
		/// </summary>
		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			CancelEventArgs cea = new CancelEventArgs();

			this.OnValidateOk(cea);
			
			if (cea.Cancel == false)
			{
				this.OnOkClick();
				// ButtonOK carries no DialogResult: Mono closes a modal form as soon as the button
				// sets one, before validation could keep it open. OK closes the form here.
				if (this.DialogResult == DialogResult.None)
				{
					this.DialogResult = DialogResult.OK;
				}
			}
			else
			{
				// DialogResult.None keeps the modal dialog open, so the user can correct the
				// input.
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// The dialog's CancelButton is ButtonCancel, so Escape also comes through here. An
		/// override may veto closing by setting Cancel.
		/// </summary>
		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			CancelEventArgs cea = new CancelEventArgs();

			this.OnCancelClick(cea);
			
			if (cea.Cancel)
			{
				// ButtonCancel has DialogResult.Cancel; resetting it to None keeps the dialog
				// open.
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ButtonOK.Location = new System.Drawing.Point(124, 231);
			this.ButtonOK.Name = "ButtonOK";
			this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
			this.ButtonOK.Size = new System.Drawing.Size(75, 23);
			this.ButtonOK.TabIndex = 0;
			this.ButtonOK.Text = "OK";
			this.ButtonOK.UseVisualStyleBackColor = true;
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Location = new System.Drawing.Point(205, 231);
			this.ButtonCancel.Name = "ButtonCancel";
			this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
			this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
			this.ButtonCancel.TabIndex = 1;
			this.ButtonCancel.Text = "Cancel";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// DialogBase
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
