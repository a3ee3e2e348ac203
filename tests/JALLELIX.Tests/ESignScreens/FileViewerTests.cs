/*
 * Hosts a FileViewer in a FormBase on the UI thread that Ui.Run provides, and drives it through
 * CommandManager. The TestPki fixture is created once and shared by the tests of this class, which
 * run in the WinForms collection. One test checks which commands the viewer binds and when they
 * are enabled. The other runs ESign.Sign through the signature dialog with no licence file
 * present.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.Cms;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using Xunit;

namespace JALLELIX.Tests.ESignScreens
{
	[Collection("WinForms")]
	public class FileViewerTests : IClassFixture<TestPki>
	{
		readonly TestPki pki;

		public FileViewerTests(TestPki pki)
		{
			this.pki = pki;
		}

		[Fact]
		public void FileViewerLoadsWithItsCommandsBound()
		{
			string file = Path.Combine(Path.GetTempPath(), "esignscreens-view.txt");
			File.WriteAllText(file, "content to sign");
			Ui.Run(() =>
			{
				using (FormBase form = new FormBase())
				{
					FileViewer viewer = new FileViewer();
					viewer.Dock = DockStyle.Fill;
					form.Controls.Add(viewer);
					form.Show();
					// The viewer is made the active control and pending messages are pumped before
					// any command is queried or executed.
					form.ActiveControl = viewer;
					Application.DoEvents();

					var bound = viewer.CommandBindings.Cast<CommandBinding>().Select(b => b.Command).ToList();
					// The bindings must appear in exactly this order.
					Assert.Equal(new[] { "File.Open", "ESign.Sign", "ESign.Extract", "ESign.Send", "ESign.Settings", "ESign.Contents" }, bound);

					// ESign.Sign stays disabled until a file name is set. A plain text file does
					// not enable ESign.Extract.
					Assert.False(CommandManager.QueryState("ESign.Sign", null, viewer).CanExecute);
					viewer.Filename = file;
					Assert.True(CommandManager.QueryState("ESign.Sign", null, viewer).CanExecute);
					Assert.False(CommandManager.QueryState("ESign.Extract", null, viewer).CanExecute);
				}
			});
		}

		/// <summary>
		/// The Sign command hooks the licence check to the wizard: with no licence file the wizard
		/// stays on its first page and no signature is written.
		/// </summary>
		[Fact]
		public void SignCommandStopsAtTheLicenceCheckWithoutALicence()
		{
			string file = Path.Combine(Path.GetTempPath(), "esignscreens-unlicensed.txt");
			File.WriteAllText(file, "content to sign");
			// An output left by an earlier run is removed first, so the final File.Exists check
			// can only see a file written by this run.
			File.Delete(file + ".cms");
			string message = null;
			string page = null;
			Ui.Run(() =>
			{
				using (FormBase form = new FormBase())
				{
					FileViewer viewer = new FileViewer();
					viewer.Dock = DockStyle.Fill;
					form.Controls.Add(viewer);
					form.Show();
					form.ActiveControl = viewer;
					Application.DoEvents();
					viewer.Filename = file;

					// store[0] is the signer's clone bound to this store; the root is added so the
					// chain can be built from it.
					X509CertificateCollectionStore store = new X509CertificateCollectionStore();
					store.Add(pki.Signer.Clone(store));
					store.Add(pki.Root);
					// The handler is registered before ExecuteCommand opens the dialog. The
					// message-box answer is queued before Next is clicked, so the licence message
					// is captured and dismissed, and the dialog is then cancelled.
					Ui.WhenShown<SignatureCreationDialog>(dialog =>
					{
						dialog.Control.SigningCertificate = store[0];
						JALLELIX.Windows.Forms.Wizard.Wizard wizard = Ui.Find<JALLELIX.Windows.Forms.Wizard.Wizard>(dialog, "signatureWizard");
						Ui.AnswerMessageBox(DialogResult.OK, box => message = Ui.MessageText(box));
						wizard.NextButton.PerformClick();
						page = wizard.Page.Name;
						dialog.DialogResult = DialogResult.Cancel;
					});
					// ExecuteCommand returns true, meaning the command was carried out even though
					// the dialog was cancelled.
					Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs("ESign.Sign", null), viewer));
				}
			});
			// message and page are set inside the UI callback and read only after Ui.Run has
			// returned.
			Assert.Contains("CertificateNotLicensed", message);
			Assert.Equal("page_Initialized", page);
			Assert.False(File.Exists(file + ".cms"));
		}
	}
}
