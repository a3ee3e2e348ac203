/*
 * Shows a text file read-only in a rich text box that fills the form. Assigning Filename stores
 * the path and calls OnFilenameChanged, which loads the file as plain text only when the path is
 * non-empty and the file exists. Otherwise the box keeps whatever text it already held.
 */
using System.Windows.Forms;
using System.IO;
using JALLELIX.Windows.Forms;
using System.ComponentModel;
namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// Summary description for TextViewerDialog.
	/// </summary>
	public class TextViewerDialog : FormBase
	{
		private System.Windows.Forms.RichTextBox txt_Viewer;

        public TextViewerDialog()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

        private string filename;
        [DefaultValue(null)]
        public string Filename
        {
            get { return filename; }
            set
            {
                filename = value;
                // Runs on every assignment, so setting the same path again re-reads the file from
                // disk.
                OnFilenameChanged();
            }
        }

        protected virtual void OnFilenameChanged()
        {
            if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                txt_Viewer.LoadFile(filename, RichTextBoxStreamType.PlainText);
            }
        }
		#region Destructors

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

		#endregion

		#region Visual Stuff

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
            this.txt_Viewer = new System.Windows.Forms.RichTextBox();
            this.localization.BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).BeginInit();
            this.SuspendLayout();
            // 
            // txt_Viewer
            // 
            this.txt_Viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Viewer.Location = new System.Drawing.Point( 0, 0 );
            this.txt_Viewer.Name = "txt_Viewer";
            this.txt_Viewer.ReadOnly = true;
            this.txt_Viewer.Size = new System.Drawing.Size( 548, 419 );
            this.txt_Viewer.TabIndex = 0;
            this.txt_Viewer.Text = "";
            // 
            // TextViewerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 548, 419 );
            this.Controls.Add( this.txt_Viewer );
            this.IconResourceKey = "preview";
            this.MinimizeBox = false;
            this.Name = "TextViewerDialog";
            this.localization.SetResourceKey( this, "Caption_TextViewerDialog" );
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text Preview";
            this.localization.EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.commands ) ).EndInit();
            this.ResumeLayout( false );
		}

		#endregion
	}
}
