using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// This form can be used by applications to retrieve textual input from a user.
	/// </summary>
	/// <example>
	///	<code>
	///// C# example
	///InputDialog input = new InputDialog();
	///input.InputEntryDescription = "Would you like to specify a new password?";
	///input.MaxLength = 25;
	///input.InputEntry = user.Password;
	///input.ValidateInput += delegate(object sender, ErrorEventArgs args)
	///{
	///     if (String.IsNullOrEmpty(input.InputEntry))
	///     {
	///         args.Cancel = true;
	///         args.ErrorMessage = "Password cannot be empty";
	///     }
	///};
	///if (input.ShowDialog(this) == DialogResult.OK)
	///{
	///    user.Password = input.InputEntry;
	///}
	/// </code>
	/// </example>
	public class InputDialog : DialogBase
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label inputEntryDescription;
		private System.Windows.Forms.TextBox inputEntry;
		private System.Windows.Forms.PictureBox pictureBox1;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputDialog"/> class.
		/// </summary>
		public InputDialog()
		{
			InitializeComponent();

			// The icon is set only when a resource service is registered.
			if (Resources != null)
			{
				this.pictureBox1.Image = SystemIcons.Information.ToBitmap();
			}

			// Must stay equal to the DefaultValue(1024) on MaxLength, or the designer serialises
			// the wrong default.
			this.inputEntry.MaxLength = 1024;
		}

		/// <summary>
		/// Gets or sets the maximum length of the input entry.
		/// </summary>
		/// <value>The maximum length of the input entry.</value>
		[DefaultValue(1024)]
		public int MaxLength
		{
			get
			{
				return this.inputEntry.MaxLength;
			}
			set
			{
				this.inputEntry.MaxLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the input entry description.
		/// </summary>
		/// <value>The input entry description.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InputEntryDescription
		{
			get
			{
				return this.inputEntryDescription.Text;
			}
			set
			{
				this.inputEntryDescription.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the input entry.
		/// </summary>
		/// <value>The input entry.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InputEntry
		{
			get
			{
				return this.inputEntry.Text;
			}
			set
			{
				this.inputEntry.Text = value;
				this.Text = value;
			}
		}

		/// <summary>
		/// Called to validate if the ok button was clicked.
		/// </summary>
		/// <param name="args">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected override void OnValidateOk(CancelEventArgs args)
		{
			// With no subscribers, Cancel stays false and OK proceeds.
			ErrorEventArgs e = new ErrorEventArgs();
			if (this.ValidateInput != null)
			{
				ValidateInput(this, e);
			}
			if (e.Cancel)
			{
				// The error mark appears only for a non-empty message, but focus moves back to the
				// entry on every cancel.
				if (!String.IsNullOrEmpty(e.ErrorMessage))
				{
					this.SetControlError(this.inputEntry, e.ErrorMessage);
				}
				this.inputEntry.Focus();
			}
			// Passing Cancel back lets DialogBase reset DialogResult and keep the dialog open.
			args.Cancel = e.Cancel;
			base.OnValidateOk(args);
		}

		/// <summary>
		/// Occurs when an input has been entered.
		/// </summary>
		public event EventHandler<ErrorEventArgs> ValidateInput;

		/// <summary>
		/// Raises the <see cref="Form.Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated (e);
			// The text is selected on every activation, so typing replaces a pre-filled entry.
			this.inputEntry.SelectAll();
			this.inputEntry.Focus();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		private void InitializeComponent()
		{
            this.inputEntryDescription = new System.Windows.Forms.Label();
            this.inputEntry = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(352, 83);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(433, 83);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            // 
            // inputEntryDescription
            // 
            this.inputEntryDescription.Location = new System.Drawing.Point(50, 9);
            this.inputEntryDescription.Name = "inputEntryDescription";
            this.localization.SetResourceKey(this.inputEntryDescription, null);
            this.inputEntryDescription.Size = new System.Drawing.Size(461, 41);
            this.inputEntryDescription.TabIndex = 2;
            this.inputEntryDescription.Text = "InputEntryDescription";
            this.inputEntryDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // inputEntry
            // 
            this.inputEntry.Location = new System.Drawing.Point(53, 53);
            this.inputEntry.Name = "inputEntry";
            this.inputEntry.Size = new System.Drawing.Size(458, 20);
            this.inputEntry.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // InputDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(520, 118);
            this.Controls.Add(this.inputEntryDescription);
            this.Controls.Add(this.inputEntry);
            this.Controls.Add(this.pictureBox1);
            this.Name = "InputDialog";
            this.localization.SetResourceKey(this, null);
            this.Text = "";
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.inputEntry, 0);
            this.Controls.SetChildIndex(this.inputEntryDescription, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
