namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System.ComponentModel;
	using System.Windows.Forms;
	
	public partial class FieldEditor
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox type;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox defaultValue;
		private JALLELIX.Windows.Forms.Xml.Schema.Editor.AttributeListView attributeListView1;
		protected System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox encrypted;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FieldEditor"/> class.
		/// </summary>
		public FieldEditor()
		{
			this.InitializeComponent();
		}
		
		/// <summary>
		/// Determines whether the state of the editing should be prepared.
		/// </summary>
		/// <param name="enabled">If set to <c>true</c> controls will enable editing.</param>
		public virtual void SetEditing (bool enabled)
		{
			this.type.Enabled = enabled;
		}
	}
}
