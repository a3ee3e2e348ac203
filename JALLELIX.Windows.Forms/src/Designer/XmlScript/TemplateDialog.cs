/*
 * A dialog that hosts a caller-supplied editor control filling its inner panel. When OK is pressed
 * and the editor implements IScriptTemplateEditor, a failed Validate cancels the close. Other
 * editors are accepted without a check.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JALLELIX.Xml.Scripting;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class TemplateDialog : DialogBase
	{
		Control editor;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel innerPanel;

		public TemplateDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each call adds the control to the panel and replaces the reference that validation uses.
		/// </summary>
		public void LoadEditor(Control editor)
		{
			this.editor = editor;
			editor.Dock = DockStyle.Fill;
			this.innerPanel.Controls.Add(editor);
		}

		protected override void OnValidateOk(CancelEventArgs args)
		{
			IScriptTemplateEditor scriptEditor = editor as IScriptTemplateEditor;

			if (scriptEditor != null)
				args.Cancel = !(scriptEditor.Validate());

			base.OnValidateOk(args);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.innerPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.commands.SetCommand(this.ButtonOK, null);
			this.ButtonOK.Location = new System.Drawing.Point(226, 387);
			this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
			// 
			// ButtonCancel
			// 
			this.commands.SetCommand(this.ButtonCancel, null);
			this.ButtonCancel.Location = new System.Drawing.Point(307, 387);
			this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
			// 
			// innerPanel
			// 
			this.innerPanel.Location = new System.Drawing.Point(12, 12);
			this.innerPanel.Name = "innerPanel";
			this.innerPanel.Size = new System.Drawing.Size(370, 369);
			this.innerPanel.TabIndex = 2;
			// 
			// TemplateDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(394, 422);
			this.Controls.Add(this.innerPanel);
			this.IconResourceKey = "Icon_Template";
			this.Name = "TemplateDialog";
			this.localization.SetResourceKey(this, "Title_ScriptTemplate");
			this.Text = "Script Template";
			this.Controls.SetChildIndex(this.innerPanel, 0);
			this.Controls.SetChildIndex(this.ButtonOK, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
