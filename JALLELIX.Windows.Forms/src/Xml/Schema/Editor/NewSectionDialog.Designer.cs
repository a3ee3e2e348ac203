namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	using System.ComponentModel;
	using System.Windows.Forms;
	
	public partial class NewSectionDialog
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox sectionName;
		private System.Windows.Forms.CheckBox createAsDetailSection;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="NewSectionDialog"/> class.
		/// </summary>
		/// <remarks>
		/// Used for initializing a new instance of the <see cref="NewSectionDialog"/> class.
		/// </remarks>
		public NewSectionDialog()
		{
			this.InitializeComponent();
		}
	}
}
