/*
 * Collects search text, replacement text and two options in a dialog built on DialogBase:
 * InitializeComponent lays out two labelled text boxes and the Match Case and Replace All check
 * boxes above the inherited OK and Cancel buttons, with localization resource keys for each
 * caption. The four read-only properties query the controls each time they are read, so they
 * always reflect the current entries.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Dialog for finding and replacing text.
	/// </summary>
	public class ReplaceDialog : DialogBase
	{
		private IContainer components = null;

		public ReplaceDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets the find what text.
		/// </summary>
		public string SearchText
		{
			get { return findWhat.Text; }
		}

		/// <summary>
		/// Gets the replace with text.
		/// </summary>
		public string ReplaceWith
		{
			// TextBox.Text gives an empty string, not null, when the box is blank, so an empty
			// replacement reads as "".
			get { return replaceWith.Text; }
		}

		/// <summary>
		/// Gets whether the search is case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get { return matchCase.Checked; }
		}

		/// <summary>
		/// Gets whether to replace all instances.
		/// </summary>
		public bool ReplaceAll
		{
			get { return replaceAll.Checked; }
		}

		/// <summary>
		/// Sets the focus onto the find what box.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnActivated(EventArgs e)
		{
			// Focusing the find box first, before base handling, puts the caret in the search
			// field each time the dialog is activated.
			findWhat.Focus();

			base.OnActivated(e);
		}

		/// <summary>
		/// Cleans up the resources used by this user control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The components field is never assigned here, so this check stops a null dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.findWhat = new System.Windows.Forms.TextBox();
            this.matchCase = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.replaceWith = new System.Windows.Forms.TextBox();
            this.replaceAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(168, 112);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            this.ButtonOK.TabIndex = 6;
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(249, 112);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            this.ButtonCancel.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 15);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_FindWhat");
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Find what";
            // 
            // findWhat
            // 
            this.findWhat.Location = new System.Drawing.Point(84, 12);
            this.findWhat.Name = "findWhat";
            this.findWhat.Size = new System.Drawing.Size(242, 20);
            this.findWhat.TabIndex = 1;
            // 
            // matchCase
            // 
            this.matchCase.AutoSize = true;
            this.commands.SetCommand(this.matchCase, null);
            this.matchCase.Location = new System.Drawing.Point(84, 64);
            this.matchCase.Name = "matchCase";
            this.localization.SetResourceKey(this.matchCase, "Label_MatchCase");
            this.matchCase.Size = new System.Drawing.Size(83, 17);
            this.matchCase.TabIndex = 4;
            this.matchCase.Text = "Match Case";
            this.matchCase.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 41);
            this.label2.Name = "label2";
            this.localization.SetResourceKey(this.label2, "Label_ReplaceWith");
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Replace With";
            // 
            // replaceWith
            // 
            this.replaceWith.Location = new System.Drawing.Point(84, 38);
            this.replaceWith.Name = "replaceWith";
            this.replaceWith.Size = new System.Drawing.Size(242, 20);
            this.replaceWith.TabIndex = 3;
            // 
            // replaceAll
            // 
            this.replaceAll.AutoSize = true;
            this.commands.SetCommand(this.replaceAll, null);
            this.replaceAll.Location = new System.Drawing.Point(84, 87);
            this.replaceAll.Name = "replaceAll";
            this.localization.SetResourceKey(this.replaceAll, "Label_ReplaceAll");
            this.replaceAll.Size = new System.Drawing.Size(80, 17);
            this.replaceAll.TabIndex = 5;
            this.replaceAll.Text = "Replace All";
            this.replaceAll.UseVisualStyleBackColor = true;
            // 
            // ReplaceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(336, 147);
            this.Controls.Add(this.replaceAll);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.replaceWith);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.findWhat);
            this.Controls.Add(this.matchCase);
            this.Name = "ReplaceDialog";
            this.localization.SetResourceKey(this, "Title_Replace");
            this.Text = "Replace";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.matchCase, 0);
            this.Controls.SetChildIndex(this.findWhat, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.replaceWith, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.replaceAll, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox findWhat;
        private System.Windows.Forms.CheckBox matchCase;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox replaceWith;
        private System.Windows.Forms.CheckBox replaceAll;
	}
}
