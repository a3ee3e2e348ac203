using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.ESign;
using JALLELIX.ESign.WinControls;
using Xunit;

namespace JALLELIX.Tests.Jobs012
{
	/// <summary>
	/// ESign's jobs run from JALLELIX.Client.exe's command bar, on files made by
	/// <see cref="SignedFiles"/>, the network on the LocalServices stand-in.
	/// </summary>
	[Collection("WinForms")]
	public class JobsTests : IClassFixture<SignedFiles>
	{
		readonly SignedFiles files;
		readonly string folder;
		readonly string config;

		/// <summary>
		/// The program's configuration for this test: its own trusted folder (a copy of the
		/// stand-in's root), the folder transfer handler, every URL on the stand-in.
		/// </summary>
		public JobsTests(SignedFiles files)
		{
			this.files = files;
			folder = Path.Combine(files.Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "Certs"));
			File.Copy(Path.Combine(files.Certs, "root.cer"), Path.Combine(folder, "Certs", "root.cer"));
			config = Shell.WriteConfig(folder,
				"<esign certificatePath=\"" + Path.Combine(folder, "Certs") + "\" autoCheckUpdates=\"false\" licenseServiceUrl=\"" + files.BaseUrl + "ESignLicense/Service.asmx\">"
				+ "<timestamp serverUrl=\"" + files.BaseUrl + "tsa\" username=\"user\" password=\"HWqEqL2vZ3XK4bXvH3zRWA==\" />"
				+ "<settings /><pkcs11Libraries />"
				+ "<fileTransfers><add type=\"TransferHandler.FolderTransferHandler, TransferHandler\" isDefault=\"true\" /></fileTransfers>"
				+ "</esign>",
				"<add key=\"TransferHandler.Folder\" value=\"" + Path.Combine(folder, "sent") + "\" />");
		}

		/// <summary>The shell's viewer, and what it shows of the file opened.</summary>
		static string Shown(Shell.Probe probe, Control form)
		{
			FileViewer viewer = form.Controls.OfType<FileViewer>().Single();
			SignatureVerification verification = WinForms005.Ui.Find<SignatureVerification>(viewer, "verificationViewer");
			ViewPanel content = WinForms005.Ui.Find<ViewPanel>(viewer, "pnl_ContentDetail");
			string text = string.Join("", content.Controls.OfType<TextBox>().Select(t => t.Text));
			string signatures = verification.Visible && verification.SignedData != null
				? string.Join(",", verification.SignedData.Select(s => s.Status.Type.ToString())) : "-";
			return Path.GetFileName(viewer.Filename) + ":" + signatures + ":" + text;
		}

		public class CommandStates : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () => ((ToolStripDropDownItem)Item("Help")).ShowDropDown();
				yield return () =>
				{
					foreach (string text in new[] { "Open", "Sign", "Extract", "Send", "Settings", "Help", "Contents", "Check for updates", "About" })
						Seen.Add(text + "=" + Item(text).Enabled);
				};
			}
		}

		/// <summary>
		/// Commands whose binding has no query handler (Open, Settings, Contents, Check for
		/// updates, About) are enabled in the running shell; Sign, Extract and Send wait for a
		/// file.
		/// </summary>
		[Fact]
		public void TheBarEnablesTheCommandsThatCanAlwaysRun()
		{
			Assert.Equal("Open=True Sign=False Extract=False Send=False Settings=True Help=True Contents=True Check for updates=True About=True",
				string.Join(" ", Shell.Run<CommandStates>(config)));
		}

		public class OpenFiles : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				foreach (string file in Data)
				{
					yield return () => { ChooseFile(file); Click("Open"); };
					yield return () => Seen.Add(Shown(this, Form) + ":Sign=" + Item("Sign").Enabled + ":Extract=" + Item("Extract").Enabled);
				}
			}
		}

		/// <summary>
		/// Open from the bar: a plain file is shown as text; a .cms is shown with its content and
		/// its signature verified against the trusted folder, the signer's status asked of the
		/// stand-in's OCSP responder.
		/// </summary>
		[Fact]
		public void OpenShowsAFileAndVerifiesTheSignaturesOfACms()
		{
			string[] seen = Shell.Run<OpenFiles>(config, files["plain.txt"], files["valid.txt.cms"], files["changed.txt.cms"], files["untrusted.txt.cms"], files["revoked.txt.cms"]);
			Assert.Equal(new[]
			{
				"plain.txt:-:Jobs012 signed content:Sign=True:Extract=False",
				"valid.txt.cms:Valid:Jobs012 signed content:Sign=True:Extract=True",
				"changed.txt.cms:ValidationFailed:JObs012 signed content:Sign=False:Extract=True",
				"untrusted.txt.cms:IssuerNotFound:Jobs012 signed content:Sign=False:Extract=True",
				"revoked.txt.cms:CertificateRevoked:Jobs012 signed content:Sign=False:Extract=True",
			}, seen);
		}
	}
}
