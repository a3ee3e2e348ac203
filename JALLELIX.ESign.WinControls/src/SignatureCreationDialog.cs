using JALLELIX.Windows.Forms;
using System.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// A Dialog to sign a file with using its own SignatureCreation control.
	/// </summary>
	public partial class SignatureCreationDialog : FormBase
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of SignatureCreationDialog.
		/// </summary>
		public SignatureCreationDialog()
		{
			this.InitializeComponent();
		
			// Only a session opened through a moniker forces the dialog on top, so a signing
			// dialog started that way is not hidden behind other windows.
			if (SignatureCreationDialog.Service.OpenedFromMoniker == true)
			{
				//Set TopMost true.
				this.TopMost = true;
			}
		}

		#endregion

		#region Control Accessors

		/// <summary>
		/// Gets the <see cref="SignatureCreation"/> control within this dialog.
		/// </summary>
		public SignatureCreation Control
		{
			get
			{
				return this.signatureCreation;
			}
		}

		/// <summary>
		/// Service that provides access to ESign object model
		/// </summary>
		protected static Service Service
		{
			get
			{
				// Resolved from the service container on each access, so the current registration
				// is used.
				return JALLELIX.ServiceContainer.Get<Service>();
			}
		}
		#endregion
	}
}
