/*
 * Builds a modal certificate picker entirely in code. Select adds only the certificates that have
 * a private key, shows the dialog over the owner window and reads the chosen certificate back from
 * the Tag of the selected row. Each row shows the subject and issuer common names and the local
 * expiry date.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A dialog that lists certificates with a private key and lets the user choose one.
	/// </summary>
	internal class CertificateSelectionDialog : Form
	{
		private ListView list;
		private Button ok;
		private Button cancel;

		public CertificateSelectionDialog()
		{
			Text = "Select a certificate";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(520, 300);
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			list = new ListView();
			list.View = View.Details;
			list.FullRowSelect = true;
			list.MultiSelect = false;
			list.HideSelection = false;
			list.Bounds = new Rectangle(8, 8, 504, 250);
			list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			list.Columns.Add("Issued to", 200);
			list.Columns.Add("Issued by", 200);
			list.Columns.Add("Expires", 90);
			// A double-click closes the dialog with OK, as the OK button does. With no row
			// selected, a double-click does nothing.
			list.DoubleClick += delegate { if (list.SelectedItems.Count > 0) DialogResult = DialogResult.OK; };

			ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Bounds = new Rectangle(356, 266, 75, 25);
			ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Bounds = new Rectangle(437, 266, 75, 25);
			cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(list);
			Controls.Add(ok);
			Controls.Add(cancel);
		}

		/// <summary>
		/// Adds a certificate to the list.
		/// </summary>
		public void AddCertificate(X509Certificate certificate)
		{
			ListViewItem item = new ListViewItem(GetCommonName(certificate.SubjectDN));
			item.SubItems.Add(GetCommonName(certificate.IssuerDN));
			item.SubItems.Add(certificate.NotAfter.ToLocalTime().ToShortDateString());
			// The Tag holds the certificate, so SelectedCertificate returns the same object that
			// was added.
			item.Tag = certificate;
			list.Items.Add(item);
			// Only the first row is preselected, so OK works at once.
			if (list.Items.Count == 1)
				item.Selected = true;
		}

		/// <summary>
		/// Gets the chosen certificate, or null.
		/// </summary>
		public X509Certificate SelectedCertificate
		{
			// Returns null when the list is empty or the user has cleared the selection, so Select
			// can return null even after OK.
			get { return list.SelectedItems.Count > 0 ? (X509Certificate)list.SelectedItems[0].Tag : null; }
		}

		/// <summary>
		/// Shows the certificates that have a private key and returns the one chosen, or null.
		/// </summary>
		public static X509Certificate Select(IntPtr owner, IList<X509Certificate> certificates)
		{
			using (CertificateSelectionDialog dialog = new CertificateSelectionDialog())
			{
				foreach (X509Certificate certificate in certificates)
					if (certificate.HasPrivateKey)
						dialog.AddCertificate(certificate);

				// Control.FromHandle returns null for a handle that is not a Windows Forms
				// control.
				if (dialog.ShowDialog(Control.FromHandle(owner)) == DialogResult.OK)
					return dialog.SelectedCertificate;

				return null;
			}
		}

		private static string GetCommonName(X509Name name)
		{
			System.Collections.IList values = name.GetValueList(X509Name.CN);
			// With no CN, the full name is shown instead, for example a name with only O and C.
			// With several CN values, the first one is shown.
			return values.Count > 0 ? (string)values[0] : name.ToString();
		}
	}
}
