namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	public partial class XmlSchemaEditor
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Control activeControl;
		private System.Collections.Generic.Dictionary<Type, Control> editors = new Dictionary<Type, Control>();
		private System.Windows.Forms.SplitContainer splitContainer1;
		private ElementTree elementTree;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlSchemaEditor"/> class.
		/// </summary>
		public XmlSchemaEditor()
		{
			this.InitializeComponent();
		}
	}
}
