namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a dialog box that allows the user to enter the
	/// name of new section to create.
	/// </summary>
	/// <remarks>
	/// Represents a dialog box that allows the user to enter the
	/// name of new section to create.
	/// </remarks>
	public partial class NewSectionDialog : DialogBase
	{
		#region Methods -> Overridden
		/// <summary>
		/// OnActivated
		/// </summary>
		/// <param name="e">
		/// Event arguments.
		/// </param>
		/// <remarks>
		/// Used for handling the activated event.
		/// </remarks>
		protected override void OnActivated(EventArgs e)
		{
			// Focus is set before the base handler so the user can type the name straight away.
			this.sectionName.Focus ();
			base.OnActivated (e);
		}
		
		/// <summary>
		/// OnValidateOk
		/// </summary>
		/// <remarks>
		/// Used for validating and text entered there.
		/// </remarks>
		protected override void OnValidateOk (CancelEventArgs args)
		{
			// The trimmed text is written back, so SectionName returns the name without leading or
			// trailing spaces.
			this.sectionName.Text = this.sectionName.Text.Trim();
			if (this.sectionName.Text.Length == 0)
			{
				MessageWindow.ShowLocalized (this, "Error_", "PleaseEnterFormSectionName", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				args.Cancel = true;
			}
			else if (this.sectionName.Text.Contains (" "))
			{
				MessageWindow.ShowLocalized (this, "Error_", "PleaseDoNotUseSpacesInSectionNames", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				args.Cancel = true;
			}
			
			// The base handler always runs, and it sees any Cancel already set here.
			base.OnValidateOk (args);
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets or sets the name of the section.
		/// </summary>
		/// <remarks>
		/// Gets or sets the name of the section.
		/// </remarks>
		public string SectionName
		{
			get { return this.sectionName.Text; }
			set { this.sectionName.Text = value; }
		}
		
		/// <summary>
		/// Gets a value indicating whether new section should be flagged
		/// as detail section.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if section is detail; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// Gets a value indicating whether new section should be flagged
		/// as detail section.
		/// </remarks>
		public bool CreateAsDetailSection
		{
			get { return this.createAsDetailSection.Checked; }
		}
		#endregion
		
		#region Win Forms Designer Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.sectionName = new System.Windows.Forms.TextBox();
			this.createAsDetailSection = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.commands.SetCommand(this.ButtonOK, null);
			this.ButtonOK.Location = new System.Drawing.Point(231, 65);
			this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
			// 
			// ButtonCancel
			// 
			this.commands.SetCommand(this.ButtonCancel, null);
			this.ButtonCancel.Location = new System.Drawing.Point(312, 65);
			this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.localization.SetResourceKey(this.label1, "Label_PleaseEnterFormSectionName");
			this.label1.Size = new System.Drawing.Size(375, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Please enter new section name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sectionName
			// 
			this.sectionName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.sectionName.Location = new System.Drawing.Point(15, 35);
			this.sectionName.Name = "sectionName";
			this.sectionName.Size = new System.Drawing.Size(372, 20);
			this.sectionName.TabIndex = 3;
			// 
			// createAsDetailSection
			// 
			this.createAsDetailSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.createAsDetailSection.AutoSize = true;
			this.commands.SetCommand(this.createAsDetailSection, null);
			this.createAsDetailSection.Location = new System.Drawing.Point(15, 69);
			this.createAsDetailSection.Name = "createAsDetailSection";
			this.localization.SetResourceKey(this.createAsDetailSection, "Label_CreateAsDetailSection");
			this.createAsDetailSection.Size = new System.Drawing.Size(136, 17);
			this.createAsDetailSection.TabIndex = 6;
			this.createAsDetailSection.Text = "Create as detail section";
			this.createAsDetailSection.UseVisualStyleBackColor = true;
			// 
			// NewSectionDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(399, 100);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sectionName);
			this.Controls.Add(this.createAsDetailSection);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.IconResourceKey = "Icon_New";
			this.Name = "NewSectionDialog";
			this.localization.SetResourceKey(this, "New_Section");
			this.Text = "NewSectionDialog";
			this.Controls.SetChildIndex(this.createAsDetailSection, 0);
			this.Controls.SetChildIndex(this.sectionName, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.ButtonOK, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
