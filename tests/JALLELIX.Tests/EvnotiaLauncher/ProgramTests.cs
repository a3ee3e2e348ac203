using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Evnotia.Client;
using JALLELIX.Evnotia.WinControls;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms.Commands;
using Xunit;

namespace JALLELIX.Tests.EvnotiaLauncher
{
	/// <summary>
	/// The jobs of the Evnotia client program, each run from its command line (Program.Run) in
	/// the program's own domain and configuration, against the stand-in; the dialogs are answered
	/// by code as a user would.
	/// </summary>
	[Collection("WinForms")]
	public class ProgramTests : IClassFixture<ProgramFixture>
	{
		private readonly ProgramFixture fixture;

		public ProgramTests(ProgramFixture fixture)
		{
			this.fixture = fixture;
		}

		static string NewFile(StandIn server, string name)
		{
			string folder = Path.Combine(server.Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, name);
			File.WriteAllText(file, "The contract, as agreed.");
			return file;
		}

		/// <summary>Acts once on the UI thread when the condition holds.</summary>
		static void Until(Func<bool> condition, Action act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				if (condition())
				{
					timer.Stop();
					timer.Dispose();
					act();
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Acts on a window half a second after it is shown, once Mono has laid it out and given
		/// it the focus (acting sooner can fail inside Mono).
		/// </summary>
		static void Settled(Func<Form, bool> match, Action<Form> act)
		{
			Ui.WhenShown(match, form =>
			{
				DateTime shown = DateTime.Now;
				Until(() => DateTime.Now - shown > TimeSpan.FromSeconds(0.5), () => act(form));
			});
		}

		/// <summary>
		/// Closes the next message box with the result, giving its text first; a box shown by a
		/// worker thread is closed on that thread.
		/// </summary>
		static void Answer(DialogResult result, Action<string> seen)
		{
			Ui.WhenShown(f => f.GetType().Name == "MessageBoxForm", box =>
			{
				if (seen != null)
					seen(Ui.MessageText(box));
				MethodInvoker close = () => box.DialogResult = result;
				if (box.InvokeRequired)
					box.BeginInvoke(close);
				else
					close();
			});
		}

		/// <summary>
		/// Once the operation dialog has hashed the file, picks the operation (a mobile number
		/// for a signature) and presses OK.
		/// </summary>
		static void ChooseOperation(string mobileNumber)
		{
			Ui.WhenShown(f => f.GetType().Name == "OperationDialog", dialog => Until(() => dialog.AcceptButton is Button && ((Button)dialog.AcceptButton).Enabled, () =>
			{
				if (mobileNumber != null)
				{
					Ui.Find<RadioButton>(dialog, "rdb_Signature").Checked = true;
					Ui.Find<MaskedTextBox>(dialog, "txt_MobileNumber").Text = mobileNumber;
				}
				dialog.AcceptButton.PerformClick();
			}));
		}

		/// <summary>Logs on in the next logon dialog; gives the error shown for a refused password.</summary>
		static void LogOn(string password, Action<LogonDialog, string> refused)
		{
			Ui.WhenShown<LogonDialog>(dialog =>
			{
				Ui.Find<TextBox>(dialog, "txt_Password").Text = password;
				dialog.AcceptButton.PerformClick();
				Label message = Ui.Find<Label>(dialog, "lbl_ErrorMessage");
				if (message.Visible)
					refused(dialog, message.Text);
			});
		}

		/// <summary>Logs on with the right password in the next <paramref name="times"/> logon dialogs.</summary>
		static void LogOn(int times)
		{
			Ui.WhenShown<LogonDialog>(dialog =>
			{
				Ui.Find<TextBox>(dialog, "txt_Password").Text = StandIn.Password;
				dialog.AcceptButton.PerformClick();
				if (times > 1)
					Until(() => !dialog.Visible, () => LogOn(times - 1));
			});
		}

		/// <summary>Timestamps the file from the program's command line.</summary>
		static void Timestamp(string file)
		{
			ChooseOperation(null);
			LogOn(1);
			Assert.Equal(0, Program.Run(new[] { "create", file }));
		}

		/// <summary>
		/// Mobile-signs the file from the program's command line; the phone's owner answers each
		/// request in turn (true approves, false declines), and each decline is retried.
		/// </summary>
		static void MobileSign(StandIn server, string file, params bool[] answers)
		{
			int from = server.Lines;
			Thread phone = new Thread(() =>
			{
				foreach (bool approve in answers)
				{
					server.WaitFor("request: " + StandIn.Mobile, from);
					from = server.Lines;
					server.Command(approve ? "approve" : "deny");
				}
			});
			phone.IsBackground = true;
			phone.Start();
			ChooseOperation(StandIn.Mobile);
			LogOn(answers.Length);
			Assert.Equal(0, Program.Run(new[] { "create", file }));
			Assert.True(phone.Join(TimeSpan.FromSeconds(10)), "not every request came");
		}

		static void LogOnRefusesAWrongPasswordBody(StandIn server)
		{
			string file = NewFile(server, "wrong.txt");
			int credits = server.Credits();
			string error = null;
			ChooseOperation(null);
			LogOn("not the password", (dialog, message) =>
			{
				error = message;
				dialog.CancelButton.PerformClick();
				Form operation = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "OperationDialog");
				Until(() => ((Button)operation.AcceptButton).Enabled, () => operation.CancelButton.PerformClick());
			});
			Program.Run(new[] { "create", file });

			Assert.Equal("The e-mail address or the password is wrong.", error);
			Assert.False(File.Exists(file + ".tms"));
			Assert.Equal(credits, server.Credits());
		}

		[Fact]
		public void LogOnRefusesAWrongPassword()
		{
			fixture.Run(nameof(LogOnRefusesAWrongPasswordBody));
		}

		static void TimestampWritesTheTokenAndDebitsACreditBody(StandIn server)
		{
			string file = NewFile(server, "contract.txt");
			int credits = server.Credits();
			string shown = null;
			Ui.WhenShown<CreditNotifierDialog>(dialog => shown = Ui.Find<Label>(dialog, "lbl_Credits").Text);
			Timestamp(file);

			Assert.True(File.Exists(file + ".tms"));
			Assert.Equal(credits - 1, server.Credits());
			Assert.Equal((credits - 1).ToString(), shown);
			Assert.True(File.Exists(Path.Combine(server.Folder, "cache", "contract.txt.tms")));
		}

		[Fact]
		public void TimestampWritesTheTokenAndDebitsACredit()
		{
			fixture.Run(nameof(TimestampWritesTheTokenAndDebitsACreditBody));
		}

		static void MobileSignatureIsWrittenOnceApprovedAndADenialOffersARetryBody(StandIn server)
		{
			string file = NewFile(server, "mobile.txt");
			int credits = server.Credits();
			string retry = null;
			Answer(DialogResult.Yes, text => retry = text);
			MobileSign(server, file, false, true);

			Assert.Contains("declined on the phone", retry);
			Assert.True(File.Exists(file + ".sig"));
			Assert.Equal(credits - 2, server.Credits());
		}

		[Fact]
		public void MobileSignatureIsWrittenOnceApprovedAndADenialOffersARetry()
		{
			fixture.Run(nameof(MobileSignatureIsWrittenOnceApprovedAndADenialOffersARetryBody));
		}

		static void VersionCheckDownloadsAndStartsTheNewerVersionBody(StandIn server)
		{
			int from = server.Lines;
			string asked = null;
			Answer(DialogResult.Yes, text => asked = text);
			Assert.Equal(1, Program.Run(new[] { "checkversion" }));

			Assert.Contains("A new version of Evnotia is available", asked);
			server.WaitFor("download: ", from);
		}

		[Fact]
		public void VersionCheckDownloadsAndStartsTheNewerVersion()
		{
			fixture.Run(nameof(VersionCheckDownloadsAndStartsTheNewerVersionBody));
		}

		static void AnErrorIsReportedToTheServerBody(StandIn server)
		{
			string file = NewFile(server, "unknown.txt");
			int from = server.Lines;
			string shown = null;
			Answer(DialogResult.OK, text =>
			{
				shown = text;
				Form operation = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "OperationDialog");
				Until(() => ((Button)operation.AcceptButton).Enabled, () => operation.CancelButton.PerformClick());
			});
			// A number the server has no signer for.
			ChooseOperation("05009999999");
			LogOn(1);
			Program.Run(new[] { "create", file });

			Assert.Contains("An unknown error occurred", shown);
			Assert.Contains("MobileNumberAccessDeniedException", server.WaitFor("log: ClientException WindowsAppApplication " + StandIn.Email, from));
			Assert.False(File.Exists(file + ".sig"));
		}

		[Fact]
		public void AnErrorIsReportedToTheServer()
		{
			fixture.Run(nameof(AnErrorIsReportedToTheServerBody));
		}

		static void HistoryListsOpensSavesAsAndDeletesBody(StandIn server)
		{
			string cache = Path.Combine(server.Folder, "cache");
			Directory.CreateDirectory(cache);
			string file = Path.Combine(cache, "history.txt");
			File.WriteAllText(file, "The contract, as agreed.");
			File.WriteAllText(file + ".tms", "token");
			string target = Path.Combine(server.Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(target);
			string[] listed = null;
			Exception opening = null;
			string[] left = null;
			DateTime start = DateTime.Now;
			Ui.WhenShown<HistoryDialog>(dialog => Until(() => dialog.FileList.Items.Count > 0, () =>
			{
				FileListView list = dialog.FileList;
				listed = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
				// A click: the item is selected, and the button's release completes the selection.
				list.Items.Cast<ListViewItem>().Single(item => item.Text == "history.txt.tms").Selected = true;
				typeof(FileListView).BaseType.BaseType.GetMethod("RaiseSelectionComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, null);
				try
				{
					CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.Open, null), list);
				}
				catch (Exception e)
				{
					opening = e;
				}
				Settled(f => f.GetType().Name == "DialogForm", save =>
				{
					ComboBox name = AllControls(save).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
					name.Text = Path.Combine(target, "history.txt");
					AllControls(save).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
				});
				CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.SaveAs, null), list);
				Answer(DialogResult.Yes, null);
				CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.Delete, null), list);
				left = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
				dialog.Close();
			}));
			Assert.Equal(0, Program.Run(new[] { "history" }));

			Assert.Contains("history.txt.tms", listed);
			// Open copies the original to a temporary file of its type for the shell to open; Mono
			// starts no program for a file that is not one.
			Assert.Contains(Directory.GetFiles(Path.GetTempPath(), "*.txt"), f => File.GetLastWriteTime(f) >= start.AddSeconds(-1) && File.ReadAllText(f) == "The contract, as agreed.");
			Assert.IsType<System.ComponentModel.Win32Exception>(opening);
			Assert.Equal("The contract, as agreed.", File.ReadAllText(Path.Combine(target, "history.txt")));
			Assert.Equal("token", File.ReadAllText(Path.Combine(target, "history.txt.tms")));
			Assert.DoesNotContain("history.txt.tms", left);
			Assert.False(File.Exists(file));
		}

		static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in AllControls(child))
					yield return grandchild;
			}
		}

		[Fact]
		public void HistoryListsOpensSavesAsAndDeletes()
		{
			fixture.Run(nameof(HistoryListsOpensSavesAsAndDeletesBody));
		}
	}
}
