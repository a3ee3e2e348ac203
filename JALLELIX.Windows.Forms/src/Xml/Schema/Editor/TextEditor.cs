/*
 * Property panel for a Text field that edits the schema element's DefaultValue through one text
 * box. SetProperties copies the value into the box and UpdateProperties copies it back, and each
 * clears the dirty flag. SetProperties must run first, since it sets the Text that
 * UpdateProperties writes to.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Schema;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	public class TextEditor : PropertyUserControl, IPropertyContainer<Text>
	{
		#region Constructor

		public TextEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region IFormEditorChild Implementations

		public void SetEditing(bool enabled)
		{
			textValue.Enabled = enabled;
		}

		public void SetProperties(Text view)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}

			text = view;

			// A null DefaultValue shows as an empty box, so saving without edits writes an empty
			// string rather than null.
			textValue.Text = text.SchemaElement.DefaultValue;
			ClearDirty(EventArgs.Empty);
		}

		public Text UpdateProperties()
		{
			// Whatever is in the box is stored as is, including an empty string.
			text.SchemaElement.DefaultValue = textValue.Text;
			ClearDirty(EventArgs.Empty);
			return text;
		}

		public void ValidateProperties(CancelEventArgs e)
		{
		}

		#endregion

		#region Protected Override Methods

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

		#region Private Methods

		private void InitializeComponent()
		{
			this.textValue = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.SuspendLayout();
			// 
			// textValue
			// 
			this.textValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textValue.Location = new System.Drawing.Point(3, 6);
			this.textValue.Name = "textValue";
			this.textValue.Size = new System.Drawing.Size(221, 20);
			this.textValue.TabIndex = 5;
			// 
			// TextEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.textValue);
			this.Name = "TextEditor";
			this.Size = new System.Drawing.Size(228, 31);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Private Member Variables

		private Text text;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textValue;

		#endregion
	}
}
