/*
 * Shows a folder of certificate files as a tree of trust chains and writes that tree back out as
 * .cer files. Setting CertificatesPath clears the tree and loads the folder, while Import adds
 * another folder into the current tree without clearing it. Loading parses every file into a store
 * and takes each self-signed certificate as a root. Under each root it hangs, recursively, every
 * stored certificate whose issuer matches and whose signature verifies with the parent's key. Each
 * tree node carries its certificate in Tag, which Save, the viewer and the duplicate check all
 * read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.ESign.WinControls
{
	public class RootCertificateChainControl : UserControlBase
	{
		private bool hasChanged = false;
		private string certificatesPath;
		private System.Windows.Forms.TreeView certificateTree;
		private Label label1;
		private Button btn_Import;
		private Button btn_Delete;

		private System.ComponentModel.IContainer components = null;

		public RootCertificateChainControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Icons comes from the base class and may be null, in which case the tree gets no
			// image list and nodes get image index -1.
			if( Icons != null ) {
				certificateTree.ImageList = Icons.SmallImages;
			}
		}
		
		#region IHelpPage Members

		public override string HelpPage
		{
			get{ return "HowToInstallRootCertificates.html"; }
		}

		#endregion
		
		#region ISettingsPage Members

		public bool HasChanged
		{
			get{ return hasChanged; }
		}

		public void Save( string path )
		{
			// A null, empty or missing folder is rejected with DirectoryNotFoundException before
			// any file is written.
			if( string.IsNullOrEmpty( path ) || !Directory.Exists( path ) ) {
				throw new DirectoryNotFoundException( path );
			}
			SaveCertificates( path, certificateTree.Nodes );
		}
		
		#endregion

		/// <summary>
		/// Walks the tree depth-first and writes one encoded file per certificate. A failed write
		/// is swallowed and the walk still goes on to that node's children.
		/// </summary>
		private void SaveCertificates( string path, TreeNodeCollection nodes )
		{
			foreach( TreeNode node in nodes ) {
				X509Certificate certificate = node.Tag as X509Certificate;
				IList values = certificate.SubjectDN.GetValueList( X509Name.CN );
				string text = values.Count > 0 ? values[0].ToString() : "[None]";
				string serial_number = certificate.SerialNumber.Value.ToString(16);
				string filename = null;
				// Generate unique file name
				foreach( string part in text.Split( new char[]{' '}, StringSplitOptions.RemoveEmptyEntries ) )
				{
					// The first word of the CN is kept whole and each later word adds only its
					// first letter, then the hex serial is appended: CN "Example Root CA" with
					// serial 26 gives "Example RC-1a.cer", and a missing CN gives "[None]
					// -1a.cer".
					if( filename == null ) {
						filename = part + " ";
					} else {
						filename += part[0];
					}
				}
				filename += "-" + serial_number + ".cer";
				try {
					File.WriteAllBytes( Path.Combine( path, filename ), certificate.GetEncoded() );
				} catch {
					// For now we just ignore errors.
				}
				SaveCertificates( path, node.Nodes );
			}
		}

		[DefaultValue(null)]
		public string CertificatesPath
		{
			get{ return certificatesPath; }
			set{
				certificatesPath = value;
				OnCertificatesPathChanged();
			}
		}

		/// <summary>
		/// The tree is emptied even when the new path is null or missing, which leaves it blank.
		/// BeginUpdate and EndUpdate keep it from redrawing during the reload.
		/// </summary>
		protected virtual void OnCertificatesPathChanged()
		{
			certificateTree.BeginUpdate();
			certificateTree.Nodes.Clear();
			if( !string.IsNullOrEmpty( certificatesPath ) && Directory.Exists( certificatesPath ) ) {
				LoadCertificatesFromDirectory( certificatesPath );
			}
			certificateTree.EndUpdate();
		}
		
		/// <summary>
		/// Files that fail to read or parse are skipped silently. A certificate that no verified
		/// chain from a self-signed certificate reaches stays in the store and never appears in the
		/// tree.
		/// </summary>
		private void LoadCertificatesFromDirectory( string path )
		{
			X509CertificateCollectionStore store = new X509CertificateCollectionStore();
			foreach( string filename in Directory.GetFiles( path ) ) {
				try {
					X509Certificate certificate = new X509Certificate( File.ReadAllBytes( filename ) );
					store.Add( certificate );
				} catch {
					// For now we just ignore errors.
				}
			}
			// Get all root certificates
			for( int index = 0; index < store.Count; index++ )
			{
				X509Certificate c = store[index];
				// The root is removed from the store before its chain is built, so it cannot be
				// matched again.
				if( c.IsSelfSigned ) {
					store.RemoveAt( index );
					TreeNode node = CreateNode( certificateTree.Nodes, c );
					// Travel down the chain
					PopulateRootCertificate( store, c, node.Nodes );
					// Removals shift the indices and the chain walk removes more entries, so the
					// scan restarts at 0 after the loop's increment. It ends when a full pass
					// finds no self-signed certificate left.
					index = -1;
				}
			}
			certificateTree.ExpandAll();
		}

		/// <summary>
		/// Selects the stored certificates whose issuer DN equals this certificate's subject DN.
		/// Each accepted child is removed from the store so it sits under only one parent, then its
		/// own children are added recursively.
		/// </summary>
		private void PopulateRootCertificate( X509CertificateCollectionStore store, X509Certificate rootCertificate, TreeNodeCollection nodes )
		{
			X509CertStoreSelector selector = new X509CertStoreSelector();
			selector.Issuer = rootCertificate.SubjectDN;
			foreach( X509Certificate certificate in store.GetMatches( selector ) ) {
				if( certificate.Equals( rootCertificate ) ) {
					continue;
				}
				// Verify that the certificate is really issued by the root certificate
				try {
					// A matching issuer name is not enough: the signature must verify with the
					// parent's public key, otherwise the certificate stays in the store.
					certificate.Verify( rootCertificate.PublicKey.GetAlgorithm() );
				} catch( CryptographyException ) {
					continue;
				}
				store.Remove( certificate );
				TreeNode node = CreateNode( nodes, certificate );
				PopulateRootCertificate( store, certificate, node.Nodes );
			}
		}
		
		/// <summary>
		/// Looks only at the first sibling whose text equals the CN. If that sibling holds an equal
		/// certificate it is returned, so an import merges new children into the existing branch.
		/// Otherwise the old node and its whole subtree are removed, and the new node is added at
		/// the end.
		/// </summary>
		private TreeNode CreateNode( TreeNodeCollection nodes, X509Certificate certificate )
		{
			IList values = certificate.SubjectDN.GetValueList( X509Name.CN );
			string text = values.Count > 0 ? values[0].ToString() : "[None]";
			// If a child element with the same text already exists and it isn't equal to
			// the specified certificate, replace it.
			for( int index = 0; index < nodes.Count; index++ ) {
				TreeNode candidate = nodes[index];
				if( candidate.Text == text ) {
					X509Certificate cert = candidate.Tag as X509Certificate;
					if( cert.Equals( certificate ) ) {
						// Return the original node
						return candidate;
					} else {
						nodes.RemoveAt( index );
					}
					break;
				}
			}
			// Add a new node with the current certificate
			TreeNode node = nodes.Add( text );
			node.ImageIndex = (Icons != null) ? Icons.GetImageIndex( "certificate" ) : -1;
			node.SelectedImageIndex = node.ImageIndex;
			node.Tag = certificate;
			return node;
		}

		private void Certificates_NodeMouseDoubleClick( object sender, TreeNodeMouseClickEventArgs e )
		{
			X509Certificate cert = e.Node.Tag as X509Certificate;
			// The Windows certificate dialog needs an X509Certificate2, so the certificate is
			// passed across as its encoded bytes, with this control's window as owner.
			var cert2 = new System.Security.Cryptography.X509Certificates.X509Certificate2( cert.GetEncoded() );
			// Display certificate dialog
			System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate( cert2, Handle );
		}

		private void Certificate_AfterSelect( object sender, TreeViewEventArgs e )
		{
			// Delete starts disabled in the designer and is enabled once a node is selected.
			btn_Delete.Enabled = (e.Node != null);
		}
		
		private void Import_Click( object sender, EventArgs e )
		{
			using( FolderBrowserDialog dialog = new FolderBrowserDialog() ) {
				if( dialog.ShowDialog( this ) == DialogResult.OK ) {
					// The control is marked changed as soon as a folder is chosen, even if that
					// folder holds no certificates.
					hasChanged = true;
					LoadCertificatesFromDirectory( dialog.SelectedPath );
				}
			}
		}

		private void Delete_Click( object sender, System.EventArgs e )
		{
			if( certificateTree.SelectedNode != null ) {
				if( MessageWindow.ConfirmDelete( this, certificateTree.SelectedNode.Text ) == DialogResult.Yes ) {
					hasChanged = true;
					// Removing a node also drops every certificate beneath it. Save writes only
					// the nodes still in the tree.
					certificateTree.SelectedNode.Remove();
				}
				certificateTree.Focus();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.certificateTree = new System.Windows.Forms.TreeView();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_Import = new System.Windows.Forms.Button();
			this.btn_Delete = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			this.SuspendLayout();
			// 
			// certificateTree
			// 
			this.certificateTree.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.certificateTree.Location = new System.Drawing.Point(3, 26);
			this.certificateTree.Name = "certificateTree";
			this.certificateTree.Size = new System.Drawing.Size(297, 181);
			this.certificateTree.TabIndex = 0;
			this.certificateTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler( this.Certificates_NodeMouseDoubleClick );
			this.certificateTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.Certificate_AfterSelect );
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.localization.SetResourceKey( this.label1, "Label_RootCertificates" );
			this.label1.Size = new System.Drawing.Size(142, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Root Certificates";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btn_Import
			// 
			this.btn_Import.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.commands.SetCommand( this.btn_Import, null );
			this.btn_Import.Location = new System.Drawing.Point(225, 213);
			this.btn_Import.Name = "btn_Import";
			this.localization.SetResourceKey( this.btn_Import, "Button_Import" );
			this.btn_Import.Size = new System.Drawing.Size(75, 23);
			this.btn_Import.TabIndex = 2;
			this.btn_Import.Text = "Import";
			this.btn_Import.UseVisualStyleBackColor = true;
			this.btn_Import.Click += new System.EventHandler( this.Import_Click );
			// 
			// btn_Delete
			// 
			this.btn_Delete.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.commands.SetCommand( this.btn_Delete, null );
			this.btn_Delete.Enabled = false;
			this.btn_Delete.Location = new System.Drawing.Point(144, 213);
			this.btn_Delete.Name = "btn_Delete";
			this.localization.SetResourceKey( this.btn_Delete, "Button_Delete" );
			this.btn_Delete.Size = new System.Drawing.Size(75, 23);
			this.btn_Delete.TabIndex = 3;
			this.btn_Delete.Text = "Delete";
			this.btn_Delete.UseVisualStyleBackColor = true;
			this.btn_Delete.Click += new System.EventHandler( this.Delete_Click );
			// 
			// RootCertificateChainControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btn_Delete);
			this.Controls.Add(this.btn_Import);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.certificateTree);
			this.Name = "RootCertificateChainControl";
			this.Size = new System.Drawing.Size(303, 260);
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
