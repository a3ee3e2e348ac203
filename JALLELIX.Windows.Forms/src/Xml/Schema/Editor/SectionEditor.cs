/*
 * Property panel for a Section. SetProperties loads the section into an attribute list and an
 * Encrypted checkbox. UpdateProperties writes the checkbox back through FieldEditor. SetProperties
 * must run first, because it stores the section that UpdateProperties writes to, and both clear
 * the dirty flag when they finish.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Schema;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	public class SectionEditor : PropertyUserControl, IPropertyContainer<Section>
	{
		#region Constructor

		public SectionEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region IFormEditorChild Implementations

		public void SetEditing(bool enabled)
		{
			// Only the attribute list follows the editing state; the Encrypted checkbox keeps its
			// enabled state.
			attributeListView1.Enabled = enabled;
		}

		public void SetProperties(Section view)
		{
			section = view;
			attributeListView1.Element = view;
			encrypted.Checked = FieldEditor.IsEncrypted(view);
			ClearDirty(EventArgs.Empty);
		}

		public Section UpdateProperties()
		{
			FieldEditor.SetEncryption(section, encrypted.Checked);
			ClearDirty(EventArgs.Empty);
			return section;
		}

		/// <summary>
		/// This performs no checks, so every state of the panel is accepted.
		/// </summary>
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.attributeListView1 = new AttributeListView();
			this.encrypted = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.attributeListView1);
			this.groupBox1.Location = new System.Drawing.Point(3, 26);
			this.groupBox1.Name = "groupBox1";
			this.localization.SetResourceKey(this.groupBox1, "Label_Attributes");
			this.groupBox1.Size = new System.Drawing.Size(323, 251);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Attributes";
			// 
			// attributeListView1
			// 
			this.attributeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attributeListView1.Element = null;
			this.attributeListView1.Location = new System.Drawing.Point(3, 16);
			this.attributeListView1.Name = "attributeListView1";
			this.attributeListView1.Size = new System.Drawing.Size(317, 232);
			this.attributeListView1.TabIndex = 6;
			this.attributeListView1.UseCompatibleStateImageBehavior = false;
			this.attributeListView1.View = System.Windows.Forms.View.Details;
			// 
			// encrypted
			// 
			this.encrypted.AutoSize = true;
			this.commands.SetCommand(this.encrypted, null);
			this.encrypted.Location = new System.Drawing.Point(3, 3);
			this.encrypted.Name = "encrypted";
			this.localization.SetResourceKey(this.encrypted, "Label_Encrypted");
			this.encrypted.Size = new System.Drawing.Size(74, 17);
			this.encrypted.TabIndex = 9;
			this.encrypted.Text = "Encrypted";
			this.encrypted.UseVisualStyleBackColor = true;
			// 
			// SectionEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.encrypted);
			this.Controls.Add(this.groupBox1);
			this.Name = "SectionEditor";
			this.Size = new System.Drawing.Size(329, 280);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Private Member Variables

		/// <summary>
		/// Holds the Section last passed to SetProperties and stays null until then.
		/// </summary>
		Section section;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox1;
		private AttributeListView attributeListView1;
		private System.Windows.Forms.CheckBox encrypted;

		#endregion
	}
}
