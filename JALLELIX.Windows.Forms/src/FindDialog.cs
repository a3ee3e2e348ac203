/*
 * Collects search text and a case-sensitivity choice in a dialog built on DialogBase:
 * InitializeComponent places a label, text box and check box beside the inherited OK and Cancel
 * buttons and gives each a localization resource key, and callers read the entries through
 * SearchText and MatchCase, which query the controls at call time rather than keeping copies.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Dialog for finding text.
	/// </summary>
	public class FindDialog : DialogBase
	{
		private IContainer components = null;

		public FindDialog()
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
		/// Gets whether the search is case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get { return matchCase.Checked; }
		}

		/// <summary>
		/// Sets the focus onto the find what box.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnActivated(EventArgs e)
		{
			// Focus is moved on every activation, not only the first, so the user can type a new
			// search at once whenever the dialog comes back to the front.
			findWhat.Focus();

			base.OnActivated(e);
		}

		/// <summary>
		/// Cleans up the resources used by this user control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Nothing in this class assigns components, so the null check is what lets disposal
			// fall through to the base class.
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
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(175, 64);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            this.ButtonOK.TabIndex = 3;
            // 
            // ButtonCancel
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(256, 64);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            this.ButtonCancel.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.localization.SetResourceKey(this.label1, "Label_FindWhat");
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Find what";
            // 
            // findWhat
            // 
            this.findWhat.Location = new System.Drawing.Point(89, 6);
            this.findWhat.Name = "findWhat";
            this.findWhat.Size = new System.Drawing.Size(242, 20);
            this.findWhat.TabIndex = 1;
            // 
            // matchCase
            // 
            this.matchCase.AutoSize = true;
            this.commands.SetCommand(this.matchCase, null);
            this.matchCase.Location = new System.Drawing.Point(89, 32);
            this.matchCase.Name = "matchCase";
            this.localization.SetResourceKey(this.matchCase, "Label_MatchCase");
            this.matchCase.Size = new System.Drawing.Size(83, 17);
            this.matchCase.TabIndex = 2;
            this.matchCase.Text = "Match Case";
            this.matchCase.UseVisualStyleBackColor = true;
            // 
            // FindDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(343, 99);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.findWhat);
            this.Controls.Add(this.matchCase);
            this.Name = "FindDialog";
            this.localization.SetResourceKey(this, "Title_Find");
            this.Text = "Find";
            this.Controls.SetChildIndex(this.matchCase, 0);
            this.Controls.SetChildIndex(this.findWhat, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox findWhat;
        private System.Windows.Forms.CheckBox matchCase;
	}
}
