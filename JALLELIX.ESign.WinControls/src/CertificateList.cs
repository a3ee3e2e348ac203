/*
 * Lists BouncyCastle X509 certificates with issued-to, issued-by and expiry columns, and plugs
 * View, Delete and Import commands into the command framework. Assigning Certificates stores the
 * sequence and rebinds the list through OnCertificatesChanged and RefreshData. View opens the
 * system certificate dialog for the first selected item. Delete and Import only raise
 * CertificatesDelete or CertificatesImport, so any change to the data is up to the handlers, which
 * can then reassign Certificates.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using MergeAction = JALLELIX.Windows.Forms.Commands.MergeAction;

#endregion

namespace JALLELIX.ESign.WinControls
{
	#region Document List Control

	/// <summary>
	/// Displays the titles of a certificates availables in the system.
	/// </summary>
	public class CertificateList : ListView<X509Certificate>
	{
		#region Inner Types

		/// <summary>
		/// Column descriptors. Each static property builds a new instance, and GetColumnData
		/// matches columns by ColumnName rather than by instance.
		/// </summary>
		private class CertificateColumn : ListColumn
		{
			public CertificateColumn(string columnName, Type dataType) : base(columnName, dataType)
			{
			}

			public static CertificateColumn IssuedTo
			{
				get { return new CertificateColumn("IssuedTo", typeof(string)); }
			}

			public static CertificateColumn IssuedBy
			{
				get { return new CertificateColumn("IssuedBy", typeof(string)); }
			}

			public static CertificateColumn ExpirationDate
			{
				get { return new CertificateColumn("ExpirationDate", typeof(string)); }
			}

			/// <summary>
			/// Returns the base class's columns followed by IssuedTo, IssuedBy and ExpirationDate,
			/// in that order.
			/// </summary>
			public override ListColumn[] GetAllColumns()
			{
				List<ListColumn> columns = new List<ListColumn>(base.GetAllColumns());

				columns.Add(IssuedTo);
				columns.Add(IssuedBy);
				columns.Add(ExpirationDate);

				return columns.ToArray();
			}
		}

		#endregion

		#region Private Methods

		private void viewCommand_QueryState(QueryStateEventArgs args)
		{
			// View and Delete are enabled only while at least one row is selected.
			args.CanExecute = ((SelectedItems.Count > 0));
		}

		private void viewCommand_Execute(ExecuteEventArgs args)
		{
			// Only the first selected certificate is shown. It is converted to X509Certificate2
			// through its DER encoding so the Windows dialog can display it, with this control's
			// handle as owner.
			X509Certificate cert = Selection[0];
			System.Security.Cryptography.X509Certificates.X509Certificate2UI.DisplayCertificate(
				new System.Security.Cryptography.X509Certificates.X509Certificate2(cert.GetEncoded()),
				Handle);

			args.Handled = true;
		}

		private void deleteCommand_QueryState(QueryStateEventArgs args)
		{
			args.CanExecute = ((SelectedItems.Count > 0));
		}

		private void deleteCommand_Execute(ExecuteEventArgs args)
		{
			// Collects the IssuedTo common name of each selected certificate for the confirmation
			// prompt. A certificate without a CN contributes an empty string.
			List<string> certificatesSerials = new List<string>(SelectedItems.Count);
			foreach (X509Certificate cert in Selection)
			{
				certificatesSerials.Add(GetColumnData(cert, CertificateColumn.IssuedTo).ToString());
			}

			// CertificatesDelete is raised only on a Yes answer, and no rows are removed here.
			if (MessageWindow.ConfirmDelete(this, certificatesSerials.ToArray()) == DialogResult.Yes)
				OnCertificatesDelete(EventArgs.Empty);

			args.Handled = true;
		}

		/// <summary>
		/// No QueryState handler is bound for Import, so its enabled state is not tied to the
		/// selection in this control.
		/// </summary>
		private void importCertificateCommand_Execute(ExecuteEventArgs args)
		{
			OnCertificatesImport(EventArgs.Empty);
		}

		#endregion

		#region Public Events

		public event EventHandler CertificatesDelete;

		public event EventHandler CertificatesImport;

		#endregion

		#region Protected Method

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// define bindings
			CommandBinding viewBinding = new CommandBinding(Commands.View);
			viewBinding.QueryState += new QueryStateEventHandler(viewCommand_QueryState);
			viewBinding.Execute += new ExecuteEventHandler(viewCommand_Execute);

			CommandBinding deleteBinding = new CommandBinding(CommandStore.Delete);
			deleteBinding.QueryState += new QueryStateEventHandler(deleteCommand_QueryState);
			deleteBinding.Execute += new ExecuteEventHandler(deleteCommand_Execute);

			CommandBinding exportBinding = new CommandBinding(CommandStore.Import);
			exportBinding.Execute += new ExecuteEventHandler(importCertificateCommand_Execute);

			// command binding collecion
			CommandBindings.Add(viewBinding);
			CommandBindings.Add(deleteBinding);
			CommandBindings.Add(exportBinding);

			// command merge with parent
			CommandBarItem viewCommandItem = new CommandBarItem(Commands.View);
			CommandBarItem deleteCommandItem = new CommandBarItem(CommandStore.Delete);
			// BeginGroup starts a new group before Delete in the merged command bar.
			deleteCommandItem.BeginGroup = true;
			CommandBarItem exportCommandItem = new CommandBarItem(CommandStore.Import);
			exportCommandItem.MergeAction = MergeAction.Append;
			exportCommandItem.MergeIndex = 0;

			// View and Delete are merged with true as the first argument. Import is merged
			// separately with false, appended at merge index 0.
			MergeCommandBarItems(true, new CommandBarItem[] { viewCommandItem, deleteCommandItem });
			MergeCommandBarItems(false, new CommandBarItem[] { exportCommandItem });
		}

		protected virtual void OnCertificatesDelete(EventArgs args)
		{
			if (CertificatesDelete != null)
				CertificatesDelete(this, args);
		}

		protected virtual void OnCertificatesImport(EventArgs args)
		{
			if (CertificatesImport != null)
				CertificatesImport(this, args);
		}
		#endregion

		#region Provider Overrides

		#region IListViewProvider<X509Certificate> Overrides

		protected override string DoubleClickCommand
		{
			// Double-clicking a row runs the View command, named through a fresh Commands.View
			// instance.
			get { return Commands.View.Name; }
		}

		protected override object GetColumnData(X509Certificate item, ListColumn column)
		{
			if (column.ColumnName == "IssuedTo")
			{
				// Takes the first CN value of the subject DN. If there is none, control falls
				// through to String.Empty.
				IList subjectCommonName = item.SubjectDN.GetValueList(X509Name.CN);

				if (subjectCommonName.Count > 0)
					return subjectCommonName[0];
			}
			else if (column.ColumnName == "IssuedBy")
			{
				IList issuerCommonName = item.IssuerDN.GetValueList(X509Name.CN);

				if (issuerCommonName.Count > 0)
					return issuerCommonName[0];
			}
			else if (column.ColumnName == "ExpirationDate")
				return item.NotAfter.ToLongDateString();


			// Reached for a missing CN and for any column other than the three certificate
			// columns, including the base class's columns.
			return String.Empty;
		}

		protected override IEnumerable<ListColumn> GetDefaultListedColumns()
		{
			// Lists the full column set. The IssuedTo instance serves only as the receiver for
			// GetAllColumns.
			return CertificateColumn.IssuedTo.GetAllColumns();
		}

		protected override IEnumerable<ListColumn> GetInternalColumns()
		{
			return CertificateColumn.IssuedTo.GetAllColumns();
		}

		protected override void FormatListItem(ListViewItem listItem, X509Certificate item)
		{
			base.FormatListItem(listItem, item);

			// Every row gets the icon registered under the key "certificate".
			listItem.ImageIndex = Icons.GetImageIndex("certificate");
		}

		public override void RefreshData()
		{
			// Binds the stored sequence, which stays null until Certificates is assigned.
			BindData(certificates);
		}

		#endregion

		#endregion

		#region Designer Properties

		#region Data Source

		private IEnumerable<X509Certificate> certificates = null;

		[
		DefaultValue(null),
		Localizable(false),
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public IEnumerable<X509Certificate> Certificates
		{
			get { return certificates; }
			set
			{
				// Every assignment refreshes the list, even when the same sequence is set again.
				certificates = value;
				OnCertificatesChanged();
			}
		}

		protected virtual void OnCertificatesChanged()
		{
			RefreshData();
		}

		#endregion

		#endregion
	}

	#endregion
}
