using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.ESign;
using JALLELIX.ESign.WinControls;
using Xunit;

namespace JALLELIX.Tests.ShellJobs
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
			SignatureVerification verification = WinForms.Ui.Find<SignatureVerification>(viewer, "verificationViewer");
			ViewPanel content = WinForms.Ui.Find<ViewPanel>(viewer, "pnl_ContentDetail");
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
				"plain.txt:-:ShellJobs signed content:Sign=True:Extract=False",
				"valid.txt.cms:Valid:ShellJobs signed content:Sign=True:Extract=True",
				"changed.txt.cms:ValidationFailed:SHellJobs signed content:Sign=False:Extract=True",
				"untrusted.txt.cms:IssuerNotFound:ShellJobs signed content:Sign=False:Extract=True",
				"revoked.txt.cms:CertificateRevoked:ShellJobs signed content:Sign=False:Extract=True",
			}, seen);
		}

		public class OpenDetached : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () => { ChooseFile(Data[0], Data[1]); Answer(DialogResult.Yes); Click("Open"); };
				yield return () => Seen.Add(Shown(this, Form));
				yield return () => { ChooseFile(Data[0]); Answer(DialogResult.No); Click("Open"); };
				yield return () => Seen.Add(Shown(this, Form) + ":Extract=" + Item("Extract").Enabled);
			}
		}

		/// <summary>
		/// A detached .cms asks whether to choose its content, then for the file; without its
		/// content there is nothing to extract.
		/// </summary>
		[Fact]
		public void OpenAsksForTheContentOfADetachedCms()
		{
			string[] seen = Shell.Run<OpenDetached>(config, files["detached.txt.cms"], files["plain.txt"]);
			Assert.Equal(4, seen.Length);
			Assert.Contains("The signed content is not in this file.", seen[0]);
			Assert.Equal("detached.txt.cms:Valid:ShellJobs signed content", seen[1]);
			Assert.Equal("detached.txt.cms:DataSourceNotSet::Extract=False", seen[3]);
		}

		public class ExtractAndSend : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () => { ChooseFile(Data[0]); Click("Open"); };
				yield return () => { ChooseFile(Data[1]); Click("Extract"); };
				yield return () => Seen.Add("Send=" + Item("Send").Enabled);
				yield return () => Click("Send");
			}
		}

		/// <summary>
		/// Extract saves a .cms's content where the save dialog says; Send, on the bar because a
		/// transfer handler is configured, hands the file to it (the stand-in copies it).
		/// </summary>
		[Fact]
		public void ExtractSavesTheContentAndSendHandsTheFileToTheTransferHandler()
		{
			string extracted = Path.Combine(folder, "extracted.txt");
			Assert.Equal(new[] { "Send=True" }, Shell.Run<ExtractAndSend>(config, files["valid.txt.cms"], extracted));
			Assert.Equal(SignedFiles.Content, File.ReadAllBytes(extracted));
			Assert.Equal(File.ReadAllBytes(files["valid.txt.cms"]), File.ReadAllBytes(Path.Combine(folder, "sent", "valid.txt.cms")));
		}

		public class TrustedFolder : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () => Seen.Add(string.Join(",", ServiceContainer.Get<Service>().TrustedCertificates.Select(c => c.SubjectDN.ToString())));
				yield return () => { ChooseFile(Data[0]); Click("Open"); };
				yield return () => { Seen.Add(Shown(this, Form)); File.Delete(Data[1]); };
				yield return () => { ChooseFile(Data[0]); Click("Open"); };
				yield return () => Seen.Add(Shown(this, Form));
			}
		}

		/// <summary>
		/// The trusted folder is read at start; verification reads it for each file: without the
		/// root there, the same signature has no issuer.
		/// </summary>
		[Fact]
		public void VerificationTrustsTheRootsOfTheTrustedFolder()
		{
			Assert.Equal(new[]
			{
				"CN=LocalServices Test Root CA,O=LocalServices",
				"valid.txt.cms:Valid:ShellJobs signed content",
				"valid.txt.cms:IssuerNotFound:ShellJobs signed content",
			}, Shell.Run<TrustedFolder>(config, files["valid.txt.cms"], Path.Combine(folder, "Certs", "root.cer")));
		}

		public class Settings : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () =>
				{
					When<SettingsDialog>(
						d => Seen.Add(string.Join(",", Find<TabControl>(d, "tab_Settings").TabPages.Cast<TabPage>().Select(p => p.Name))),
						d =>
						{
							Find<ComboBox>(d, "cmb_Language").SelectedIndex = 0;
							TreeView tree = Find<TreeView>(d, "certificateTree");
							tree.SelectedNode = tree.Nodes[0];
							Answer(DialogResult.Yes);
							Find<Button>(d, "btn_Delete").PerformClick();
						},
						d => { ChooseFile(Data[0]); Find<Button>(d, "btn_Import").PerformClick(); },
						d => Seen.Add(string.Join(",", Find<TreeView>(d, "certificateTree").Nodes.Cast<TreeNode>().Select(n => n.Text))),
						d => Find<TabControl>(d, "tab_Settings").SelectedTab = Find<TabControl>(d, "tab_Settings").TabPages["page_Connection"],
						d =>
						{
							Find<RadioButton>(d, "rdb_ManualConfigure").Checked = true;
							Answer(DialogResult.OK);
							Find<Button>(d, "ButtonOK").PerformClick();
						},
						d =>
						{
							Find<TextBox>(d, "txt_ProxyServer").Text = "127.0.0.1";
							Find<NumericUpDown>(d, "num_PortNumber").Value = 3128;
							Find<TabControl>(d, "tab_Settings").SelectedTab = Find<TabControl>(d, "tab_Settings").TabPages["page_Transfer"];
						},
						d =>
						{
							Seen.Add(Find<ComboBox>(d, "cmb_DefaultTransfer").Text);
							Find<TabControl>(d, "tab_Settings").SelectedTab = Find<TabControl>(d, "tab_Settings").TabPages["page_TimeStamp"];
						},
						d =>
						{
							Find<CheckBox>(d, "chk_TimeStampAuth").Checked = true;
							Find<TextBox>(d, "txt_TimeStampAddress").Text = "http://127.0.0.1:1/tsa2";
							Find<TextBox>(d, "txt_TimeStampUsername").Text = "alice";
							Find<TextBox>(d, "txt_TimeStampPassword").Text = "s3cret";
							// Saving asks to restart the program: not now.
							Answer(DialogResult.No);
							Find<Button>(d, "ButtonOK").PerformClick();
						});
					Click("Settings");
				};
			}
		}

		/// <summary>
		/// Settings from the bar: the pages with the transfer page (a handler is configured); a
		/// manual proxy without an address is refused; on OK the root certificates (one deleted,
		/// another imported from a folder), language, proxy and timestamp server with its
		/// credentials (the password encrypted) are saved to the configuration and trusted folder.
		/// </summary>
		[Fact]
		public void SettingsValidatesAndSavesEachPage()
		{
			string[] seen = Shell.Run<Settings>(config, Path.Combine(files.Folder, "other"));
			Assert.True(seen.Length == 6, string.Join(" | ", seen));
			Assert.Equal("page_General,page_Connection,page_PKCS11,page_Transfer,page_License,page_TimeStamp", seen[0]);
			Assert.Contains("Delete", seen[1]);
			Assert.Equal("Cms Test Root", seen[2]);
			Assert.Contains("Enter an address.", seen[3]);
			Assert.StartsWith("Copy to folder ", seen[4]);
			Assert.Contains("Restart now?", seen[5]);

			string saved = File.ReadAllText(config);
			Assert.Contains("language=\"tr-TR\"", saved);
			Assert.Contains("proxyaddress=\"http://127.0.0.1:3128/\"", saved);
			Assert.Contains("useTimeStampAuth=\"true\"", saved.Replace("True", "true"));
			Assert.Contains("serverUrl=\"http://127.0.0.1:1/tsa2\"", saved);
			Assert.Contains("username=\"alice\"", saved);
			Assert.DoesNotContain("s3cret", saved);
			Assert.Equal(new[] { "Cms TR" }, Directory.GetFiles(Path.Combine(folder, "Certs")).Select(f => Path.GetFileName(f).Substring(0, 6)));
		}

		public class Licences : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () =>
				{
					When<SettingsDialog>(
						d => Find<TabControl>(d, "tab_Settings").SelectedTab = Find<TabControl>(d, "tab_Settings").TabPages["page_License"],
						d =>
						{
							ListView list = Find<ListView>(d, "licenseList");
							Seen.Add("listed " + list.Items.Count);
							// Behind the licence check (nothing validates here): the list shows a licence of the file.
							object licence = Activator.CreateInstance(typeof(JALLELIX.ESign.License.LicenseBag), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
								new object[] { "ShellJobs", "1", null, null, 0 }, null);
							((JALLELIX.ESign.License.LicenseBag)licence).Tag = Data[0];
							System.Collections.IList items = (System.Collections.IList)list.GetType().GetField("items", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
							items.Add(licence);
							list.GetType().GetMethod("RefreshData").Invoke(list, null);
							// Selected as with the mouse: the selection completes on its release.
							list.Items[0].Selected = true;
							list.GetType().GetMethod("RaiseSelectionComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, null);
						},
						d =>
						{
							ListView list = Find<ListView>(d, "licenseList");
							list.ContextMenuStrip.Show(list, new System.Drawing.Point(5, 5));
						},
						d =>
						{
							ListView list = Find<ListView>(d, "licenseList");
							ToolStripItem delete = list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Delete");
							Seen.Add("Delete=" + delete.Enabled);
							Answer(DialogResult.Yes);
							delete.PerformClick();
						},
						d =>
						{
							Seen.Add("listed " + Find<ListView>(d, "licenseList").Items.Count);
							d.Close();
						});
					Click("Settings");
				};
			}
		}

		/// <summary>
		/// The licence page lists only licences that validate (the file here does not), and the
		/// list's Delete deletes the selected licence's file once confirmed.
		/// </summary>
		[Fact]
		public void TheLicencePageListsValidLicencesAndDeletesTheSelectedOnes()
		{
			string licence = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shelljobs.lic");
			File.WriteAllText(licence, "not a licence");
			try
			{
				string[] seen = Shell.Run<Licences>(config, licence);
				Assert.True(seen.Length == 4, string.Join(" | ", seen));
				Assert.Equal("listed 0", seen[0]);
				Assert.Equal("Delete=True", seen[1]);
				Assert.Contains("ShellJobs", seen[2]);
				Assert.Equal("listed 0", seen[3]);
				Assert.False(File.Exists(licence));
			}
			finally
			{
				File.Delete(licence);
			}
		}

		public class AboutAndHelp : Shell.Probe
		{
			protected override IEnumerable<Action> Steps()
			{
				yield return () => ((ToolStripDropDownItem)Item("Help")).ShowDropDown();
				yield return () =>
				{
					When<AboutDialog>(d => { Seen.Add(Find<Label>(d, "lbl_Version").Text); d.Close(); });
					Click("About");
				};
				yield return () =>
				{
					try
					{
						Click("Contents");
						Seen.Add("help shown: " + Form.Controls.OfType<FileViewer>().Single().HelpFile);
					}
					catch (Exception e)
					{
						Seen.Add("help: " + e.GetType().Name + ": " + e.Message);
					}
				};
			}
		}

		/// <summary>
		/// About (in the Help drop-down) shows the version; Contents calls the framework's Help
		/// for the configured .chm (esign@helpFile and the language), which Mono does not show
		/// (its Help.ShowHelp does nothing).
		/// </summary>
		[Fact]
		public void AboutShowsTheVersionAndContentsCallsHelp()
		{
			string[] seen = Shell.Run<AboutAndHelp>(config);
			Assert.Equal("Version " + typeof(Service).Assembly.GetName().Version, seen[0]);
			Assert.Equal("help shown: EBIMZA.en.chm", seen[1]);
		}
	}
}
