/*
 * Edits a Field node: SetProperties copies the field's type, default value, attributes and
 * encryption flag into the controls and clears the dirty state, and UpdateProperties writes the
 * controls back to the field. The encryption flag is kept as an attribute named "Encrypted" on the
 * element, which IsEncrypted reads and SetEncryption rewrites.
 */
namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.Schema;
	
	/// <summary>
	/// Represents a field editor control.
	/// </summary>
	public partial class FieldEditor : PropertyUserControl, IPropertyContainer<Field>
	{
		/// <summary>
		/// Null until SetProperties receives a field; UpdateProperties dereferences it, so it must
		/// follow a SetProperties call with a non-null field.
		/// </summary>
		private Field field;
		
		/// <summary>
		/// Gets the node field which is being edited.
		/// </summary>
		public Field Field { get { return this.field; } }
		
		/// <summary>
		/// Sets the specified properties on the view.
		/// </summary>
		/// <param name="view">The view which should be loaded.</param>
		public virtual void SetProperties (Field view)
		{
			this.field = view;
			if (this.field != null)
			{
				EnumHelper.PopulateComboBox (this.type, typeof (XmlTypeCode), this.field.Type);
				this.defaultValue.Text = this.field.DefaultValue;
			}
			this.attributeListView1.Element = this.field;
			// The null check short-circuits, so IsEncrypted is never called with a null element.
			this.encrypted.Checked = this.field != null && FieldEditor.IsEncrypted ( this.field );
			this.ClearDirty (EventArgs.Empty);
		}
		
		/// <summary>
		/// Updates the changed properties.
		/// </summary>
		/// <returns>The object with the updated properties.</returns>
		public virtual Field UpdateProperties()
		{
			this.field.Type = (XmlTypeCode)EnumHelper.GetComboBoxValue (this.type);
			// Empty text is stored as null rather than as an empty string.
			this.field.DefaultValue = this.defaultValue.Text.Length > 0 ? this.defaultValue.Text : null;
			FieldEditor.SetEncryption(this.field, this.encrypted.Checked);
			this.field.GetXPath ();
			this.ClearDirty (EventArgs.Empty);
			return this.field;
		}
		
		/// <summary>
		/// Validates the properties on the form.
		/// </summary>
		/// <param name="e">Cancel event arguments.</param>
		public virtual void ValidateProperties (CancelEventArgs e)
		{}
		
		internal static bool IsEncrypted (Element element)
		{
			foreach (Attribute attribute in element.Attributes)
			{
				// The first attribute named Encrypted decides the result; its default value goes
				// through bool.Parse.
				if (attribute.Name == "Encrypted")
					return bool.Parse (attribute.DefaultValue);
			}
			
			return false;
		}
		
		internal static void SetEncryption (Element element, bool encrypted)
		{
			// Collects every Encrypted attribute. With two of them and encrypted true, both get
			// "true", the first is dropped from this list and so kept, and the second is removed.
			// With encrypted false, both are removed. With none and encrypted true, one is
			// created.
			List<Attribute> extras = new List<Attribute>();
			foreach (Attribute attribute in element.Attributes)
			{
				if (attribute.Name == "Encrypted")
				{
					extras.Add (attribute);
					if (encrypted) attribute.DefaultValue = "true";
				}
			}
			
			if (encrypted)
			{
				if (extras.Count == 0)
				{
					Attribute attribute = Attribute.Create (element.TreeView, "Encrypted", "string");
					attribute.DefaultValue = "true";
					element.Attributes.Add (attribute);
				}
				else if (extras.Count > 0)
				{
					extras.RemoveAt (0);
				}
			}
			
			// Removal waits until the scan ends, so the attribute collection is not changed while
			// it is being enumerated.
			foreach (Attribute extra in extras)
			{
				element.Attributes.Remove (extra);
			}
		}
		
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
			this.type = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.defaultValue = new System.Windows.Forms.TextBox();
			this.attributeListView1 = new JALLELIX.Windows.Forms.Xml.Schema.Editor.AttributeListView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.encrypted = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Name = "label1";
			this.localization.SetResourceKey(this.label1, "Label_Type");
			this.label1.Size = new System.Drawing.Size(100, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Type";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// type
			// 
			this.type.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.type.FormattingEnabled = true;
			this.type.Location = new System.Drawing.Point(109, 3);
			this.type.Name = "type";
			this.type.Size = new System.Drawing.Size(277, 21);
			this.type.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 30);
			this.label2.Name = "label2";
			this.localization.SetResourceKey(this.label2, "Label_DefaultValue");
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Default Value";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// defaultValue
			// 
			this.defaultValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.defaultValue.Location = new System.Drawing.Point(109, 30);
			this.defaultValue.Name = "defaultValue";
			this.defaultValue.Size = new System.Drawing.Size(277, 20);
			this.defaultValue.TabIndex = 3;
			// 
			// attributeListView1
			// 
			this.attributeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attributeListView1.Element = null;
			this.attributeListView1.Location = new System.Drawing.Point(3, 16);
			this.attributeListView1.Name = "attributeListView1";
			this.attributeListView1.Size = new System.Drawing.Size(374, 262);
			this.attributeListView1.TabIndex = 6;
			this.attributeListView1.UseCompatibleStateImageBehavior = false;
			this.attributeListView1.View = System.Windows.Forms.View.Details;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.attributeListView1);
			this.groupBox1.Location = new System.Drawing.Point(6, 79);
			this.groupBox1.Name = "groupBox1";
			this.localization.SetResourceKey(this.groupBox1, "Label_Attributes");
			this.groupBox1.Size = new System.Drawing.Size(380, 281);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Attributes";
			// 
			// encrypted
			// 
			this.encrypted.AutoSize = true;
			this.commands.SetCommand(this.encrypted, null);
			this.encrypted.Location = new System.Drawing.Point(109, 56);
			this.encrypted.Name = "encrypted";
			this.localization.SetResourceKey(this.encrypted, "Label_Encrypted");
			this.encrypted.Size = new System.Drawing.Size(74, 17);
			this.encrypted.TabIndex = 10;
			this.encrypted.Text = "Encrypted";
			this.encrypted.UseVisualStyleBackColor = true;
			// 
			// FieldEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.encrypted);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.defaultValue);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.type);
			this.Controls.Add(this.label1);
			this.Name = "FieldEditor";
			this.Size = new System.Drawing.Size(389, 363);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
