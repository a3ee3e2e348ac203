using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.ESign;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace JALLELIX.ESign.WinControls
{
	/// <summary>
	/// This control is used to verify all the signatures associated with a signed data or signature.
	/// </summary>
	public partial class SignatureVerification : UserControlBase
	{
		#region Private Members

		private bool isLoading;
		private SignedData signedData;
		private bool alwaysShowTree;
		private bool allSignaturesIsValid;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureVerification"/> class.
		/// </summary>
		public SignatureVerification()
		{
			this.InitializeComponent();

			if (SignatureVerification.Icons != null)
			{
				//Load icons to tree nodes.
				this.trv_Signers.ImageList = SignatureVerification.Icons.SmallImages;

				// Load e-güvenlogo
				this.ptb_EGuvenLogo.Image = (System.Drawing.Image)UserControlBase.Resources.GetObject("e-guven");
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="SignedData"/> object that will be verified.
		/// </summary>
		[Localizable(false)]
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SignedData SignedData
		{
			get
			{
				return this.signedData;
			}
			set
			{
				this.signedData = value;

				this.OnSignedDataChanged();
			}
		}

		/// <summary>
		/// Occurs when <see cref="E:SignedData"/> property have been changed.
		/// </summary>
		/// <remarks>
		/// This methods calls <see cref="LoadSignatures"/> and <see cref="ShowNode"/> methods to show the signatures.
		/// </remarks>
		protected virtual void OnSignedDataChanged()
		{
			// Set before the tree is rebuilt, because selecting the first node raises AfterSelect
			// and the handler must not show it a second time; cleared only at the end.
			this.isLoading = true;
			// Stays false when SignedData is null, so an empty control never reports all
			// signatures as valid.
			this.allSignaturesIsValid = false;

			this.lbl_CommonName.Text = string.Empty;
			this.lbl_Date.Text = "?";
			this.lbl_Type.Text = "?";
			this.lbl_Message.Text = string.Empty;

			//Update tree view
			this.trv_Signers.BeginUpdate();
			this.trv_Signers.Nodes.Clear();

			int nodeCount = 0;

			if (this.signedData != null)
			{
				// Assumed true here and only ever cleared by LoadSignatures when any signature or
				// countersignature is not Valid.
				this.allSignaturesIsValid = true;

				//Load signatures
				this.LoadSignatures(this.trv_Signers.Nodes, this.signedData);

				// Counts nested countersignature nodes too, so one signature with one
				// countersignature gives 2 and keeps the tree visible.
				nodeCount = this.trv_Signers.GetNodeCount(true);

				if (nodeCount > 0)
				{
					//Show first signature.
					this.trv_Signers.SelectedNode = this.trv_Signers.Nodes[0];
					this.trv_Signers.ExpandAll();
					// Called directly because AfterSelect is suppressed while isLoading is true.
					this.ShowNode(this.trv_Signers.SelectedNode);
				}
			}

			//Refresh tree view
			this.trv_Signers.EndUpdate();

			// show/hide tree view
			this.spc_Main.Panel1Collapsed = !this.alwaysShowTree && nodeCount <= 1;

			// Any exception from LoadSignatures skips this reset and leaves EndUpdate unpaired.
			this.isLoading = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tree that shows signers will be appear always.
		/// Default value is false.
		/// </summary>
		/// <value>
		/// <c>true</c> if this if tree will always be shown; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(false)]
		public bool AlwaysShowTree
		{
			get
			{
				return this.alwaysShowTree;
			}
			set
			{
				this.alwaysShowTree = value;

				this.OnAlwaysShowTreeChanged();
			}
		}

		/// <summary>
		/// Occurs when <see cref="E:AlwaysShowTree"/> property have been change.
		/// </summary>
		protected virtual void OnAlwaysShowTreeChanged()
		{
			// Uses the nodes already loaded, so setting AlwaysShowTree before SignedData hides the
			// tree until data arrives, unless the flag is true.
			int nodeCount = this.trv_Signers.GetNodeCount(true);

			// Show/hide tree view
			this.spc_Main.Panel1Collapsed = !this.alwaysShowTree && nodeCount <= 1;
		}

		/// <summary>
		/// Gets selected signature in the tree view. 
		/// </summary>
		/// <value>Returns null if <see cref="P:SignedData"/> property is null.</value>
		[Localizable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Signature SelectedSignature
		{
			get
			{
				if (this.trv_Signers.SelectedNode == null)
				{
					return null;
				}

				// Null also when the selected node's Tag does not hold a Signature.
				return this.trv_Signers.SelectedNode.Tag as Signature;
			}
		}
				
		/// <summary>
		/// Gets a value indicating whether all signatures are valid.
		/// </summary>
		/// <value><c>true</c> if all signatures are valid; otherwise, <c>false</c>.</value>
		[Localizable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllSignaturesIsValid
		{
			get
			{
				return this.allSignaturesIsValid;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Loads the signatures to tree view control.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		/// <param name="signatures">The signatures.</param>
		protected virtual void LoadSignatures(TreeNodeCollection nodes, IEnumerable<Signature> signatures)
		{
			// Recursive: each signature is itself an enumerable of its countersignatures, loaded
			// into its own child node collection.
			nodes.Clear();

			foreach (Signature signature in signatures)
			{
				TreeNode node = new TreeNode();
				// An unnamed signer shows as "?" in the tree, while the detail label gets the raw
				// name.
				node.Text = signature.Signer.Name == null ? "?" : signature.Signer.Name;
				node.ImageIndex = signature.Status.Type == StatusType.Valid ?
					UserControlBase.Icons.GetImageIndex("icon_valid") : 
					UserControlBase.Icons.GetImageIndex("icon_invalid");

				// Kept equal so that selecting a node does not change its valid or invalid icon.
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = signature;
				nodes.Add(node);

				if (signature.Status.Type != StatusType.Valid)
				{
					// Some problem in the signature.
					this.allSignaturesIsValid = false;

                    if (signature.Status.Type == StatusType.UnknownError)
                    {
                        // Only unknown errors are written to the event log, under the "eSign"
                        // source.
                        EventLog.WriteEntry("eSign", signature.Status.Detail, EventLogEntryType.Error);
                    }

					// The tooltip text comes from the resource key built from
					// "VerificationMessage_" and the status type name.
					node.ToolTipText = UserControlBase.Resources.GetString("VerificationMessage_", signature.Status.Type.ToString());
				}

				// Load countersignatures
				this.LoadSignatures(node.Nodes, signature);
			}
		}

		/// <summary>
		/// Shows the signature.
		/// </summary>
		/// <param name="signature">The signature.</param>
		protected void ShowSignature(Signature signature)
		{
			//Load the image.
			this.ptb_Result.Image = signature.Status.Type == StatusType.Valid ? (System.Drawing.Image)UserControlBase.Resources.GetObject("valid") : (System.Drawing.Image)UserControlBase.Resources.GetObject("invalid");

			//Load the common name.
			this.lbl_CommonName.Text = signature.Signer.Name;

			//Load the date.
			if (signature.Time.HasValue)
			{
				// The time is converted to local time and shown in the long full date/time pattern
				// of the resources culture.
				this.lbl_Date.Text = signature.Time.Value.ToLocalTime().ToString("F", UserControlBase.Resources.CurrentCulture);
			}
			else
			{
				this.lbl_Date.Text = "?";
			}

			// Load signature Type
			this.lbl_Type.Text = signature.DigestAlgorithm + " " + UserControlBase.Resources.GetString("SignatureForm.", signature.Type.ToString());

			// Load signature status
			this.lbl_Message.Text = UserControlBase.Resources.GetString("VerificationMessage_", signature.Status.Type.ToString());

			// Check signer certificate for e-güven certificate
			this.CheckEGüvenCertificate(signature);
		}

		/// <summary>
		/// Checks the certificate if it is a EGuven Certificate or not
		/// </summary>
		/// <param name="signature">The signature.</param>
		private void CheckEGüvenCertificate(Signature signature)
		{
			// Detect E-Guven Certificate
			JALLELIX.Security.Cryptography.X509.X509Certificate cert = signature.Signer.CryptoObject as JALLELIX.Security.Cryptography.X509.X509Certificate;

			if (cert != null)
			{
				// The panel is shown only when the signer's crypto object is this certificate type
				// and the service recognises it; otherwise it is hidden.
				this.pnl_EGüvenAdv.Visible = SignatureVerification.Service.IsEGüvenCertificate(cert);
			}
			else
			{
				this.pnl_EGüvenAdv.Visible = false;
			}
		}

		/// <summary>
		/// Shows selected node
		/// </summary>
		/// <param name="node"></param>
		private void ShowNode(TreeNode node)
		{
			this.ShowSignature((Signature)node.Tag);
		}
		
		#endregion

		#region Events

		/// <summary>
		/// Handles the AfterSelect event of the trv_Signers control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
		private void Signature_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (!this.isLoading)
			{
				this.ShowNode(e.Node);
			}
		}

		/// <summary>
		/// Clicks the EGuven logo
		/// </summary>
		private void EGuvenLogo_Click(object sender, System.EventArgs e)
		{
			// Browse to web site
			Process.Start("http://www.e-guven.com/");
		}

		/// <summary>
		/// Details the link label is clicked. Show the certificate.
		/// </summary>
		private void Detail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Display selected certificate
			Signature signature = this.SelectedSignature;
			if (signature != null)
			{
				JALLELIX.Security.Cryptography.X509.X509Certificate cert = signature.Signer.CryptoObject as JALLELIX.Security.Cryptography.X509.X509Certificate;
				if (cert != null)
				{
					// The encoded bytes are copied into a framework certificate so the standard
					// Windows certificate dialog can show it, parented to this control.
					X509Certificate2 dotNetCert = new X509Certificate2(cert.GetEncoded());

					if (dotNetCert != null)
					{
						X509Certificate2UI.DisplayCertificate(dotNetCert, this.Handle);
					}
				}
			}
		}

		#endregion
	}
}
