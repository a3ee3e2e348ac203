/*
 * Drives Connection and the client Service against the StandIn service process. A test answers
 * each LogonDialog as a user would, through handlers registered before the call that shows the
 * dialog. Each test first calls Isolated.Elsewhere and returns at once if it gives true. The
 * StandIn is one class fixture, so its state (credits, locked members) carries over between tests;
 * checks therefore compare against values read just before the action.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using JALLELIX.Evnotia;
using JALLELIX.Evnotia.WinControls;
using JALLELIX.Tests.EvnotiaLauncher;
using JALLELIX.Tests.WinForms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Xunit;
using SignatureStatus = JALLELIX.Evnotia.WinControls.SignatureStatus;

namespace JALLELIX.Tests.EvnotiaScreens
{
	/// <summary>
	/// The collection keeps these UI tests from running in parallel with the other WinForms tests.
	/// </summary>
	[Collection("WinForms")]
	public class ConnectionTests : IClassFixture<StandIn>
	{
		readonly StandIn server;

		public ConnectionTests(StandIn server)
		{
			this.server = server;
		}

		/// <summary>
		/// Opens the connection, typing the server, user and password into the logon dialog as a
		/// user does. Gives the error the dialog shows while it stays open (and then cancels), or
		/// null.
		/// </summary>
		string LogOn(Connection connection, string username, string password, out bool opened)
		{
			// Client.Start sets up resources and the certificate folder only on its first call.
			Client.Start();
			string error = null;
			bool result = false;
			Ui.Run(() =>
			{
				// Open shows the logon dialog modally, so the handler must be waiting before Open
				// is called.
				Ui.WhenShown<LogonDialog>(dialog =>
				{
					Type(dialog, username, password);
					// A refused logon keeps the dialog open for another try: it is still there on
					// a later tick.
					Timer later = new Timer();
					later.Interval = 300;
					later.Tick += delegate
					{
						later.Stop();
						Label message = Ui.Find<Label>(dialog, "lbl_ErrorMessage");
						// A successful logon closes the dialog; only a dialog still visible with
						// its error label showing counts as refused.
						if (dialog.Visible && message.Visible)
						{
							error = message.Text;
							// Cancelling closes the dialog, so Open returns false instead of
							// waiting for another try.
							dialog.CancelButton.PerformClick();
						}
					};
					later.Start();
				});
				// The result is captured on the UI thread and copied to the out parameter after
				// Ui.Run returns.
				result = connection.Open();
			});
			opened = result;
			return error;
		}

		void Type(LogonDialog dialog, string username, string password)
		{
			Ui.Find<ComboBox>(dialog, "cmb_ServerUrl").Text = server.Url;
			Ui.Find<TextBox>(dialog, "txt_UserName").Text = username;
			Ui.Find<TextBox>(dialog, "txt_Password").Text = password;
			dialog.AcceptButton.PerformClick();
		}

		Connection Open()
		{
			Connection connection = new Connection(null);
			bool opened;
			Assert.Null(LogOn(connection, StandIn.Email, StandIn.Password, out opened));
			Assert.True(opened);
			return connection;
		}

		[Fact]
		public void LogonRefusesAWrongPasswordAndReportsALockedAccount()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			bool opened;
			using (Connection connection = new Connection(null))
			{
				// A wrong password for an existing member gives this resource key.
				Assert.Equal("Error_MemberNotFound", LogOn(connection, StandIn.Other, "wrong", out opened));
				Assert.False(opened);
				// The stand-in locks a member after five wrong passwords in a row.
				for (int wrong = 1; wrong < 5; wrong++)
					LogOn(connection, StandIn.Other, "wrong", out opened);
				// The first call and the four in the loop make five wrong passwords, so even the
				// right password now gets the locked-account key.
				Assert.Equal("Error_MemberAcountLocked", LogOn(connection, StandIn.Other, StandIn.Password, out opened));
				Assert.False(opened);
			}
		}

		[Fact]
		public void RatifyGivesATimestampTokenForTheHash()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			byte[] hash = new System.Security.Cryptography.SHA256Managed().ComputeHash(new byte[] { 1, 2, 3 });
			using (Connection connection = Open())
			{
				// Ratify returns an encoded CMS holding a timestamp token, whose message imprint
				// must equal the hash that was sent.
				TimeStampToken token = new TimeStampToken(new CmsSignedData(connection.Ratify(hash, "a.txt.tms")));
				Assert.Equal(hash, token.TimeStampInfo.GetMessageImprintDigest());
			}
		}

		[Fact]
		public void MobileSignatureIsPendingUntilThePhoneSigns()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			using (Connection connection = Open())
			{
				string thumbprint;
				// The line count is taken before the request, so WaitFor ignores older request
				// lines.
				int from = server.Lines;
				Guid? id = connection.RequestSign("a.txt", "a.txt.sig", new byte[32], StandIn.Mobile, out thumbprint);
				Assert.Equal("00000000", thumbprint);
				byte[] signature;
				// Until the phone approves, the request reports Invalid.
				Assert.Equal(SignatureStatus.Invalid, connection.GetSignature(id.Value, out signature));
				// The phone's owner approves on the stand-in's console.
				server.WaitFor("request: " + StandIn.Mobile, from);
				// The console answers an approval with "approved" and the request's id.
				Assert.Equal("approved " + id.Value, server.Command("approve"));
				Assert.Equal(SignatureStatus.Valid, connection.GetSignature(id.Value, out signature));
				Assert.Equal(1, new CmsSignedData(signature).GetSignerInfos().Count);
			}
		}

		[Fact]
		public void CreditStateIsTheMembersBalance()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			using (Connection connection = Open())
			{
				CreditState state = connection.GetCreditState();
				// The balance must match what the service's own credits command reports at that
				// moment.
				Assert.Equal(server.Credits(), state.Count);
				// The expiry comes from the member line in the StandIn's data file.
				Assert.Equal(new DateTime(2099, 12, 31), state.ExpiredAt);
			}
		}

		[Fact]
		public void CheckNewVersionGivesTheInstallerAddress()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			using (Connection connection = Open())
			{
				string url;
				Assert.True(connection.CheckNewVersion(out url));
				// The installer is served on the port after Port, which the StandIn checked was
				// free.
				Assert.Equal("http://127.0.0.1:" + (server.Port + 1) + "/setup.exe", url);
			}
		}
	
		[Fact]
		public void OperationCreateTimestampsTheFileAndShowsTheCredits()
		{
			if (Isolated.Elsewhere(this, server))
				return;
			// A fresh folder per run keeps earlier .tms files from satisfying the checks.
			string file = Path.Combine(Path.GetTempPath(), "evnotiascreens-" + Guid.NewGuid().ToString("N"), "e.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "The contract, as agreed.");
			Service service = Client.Start();
			int before = server.Credits();
			string credits = null;
			Ui.Run(() =>
			{
				// OK is enabled once the file is hashed.
				Ui.WhenShown(form => form.GetType().Name == "OperationDialog" && form.AcceptButton is Button && ((Button)form.AcceptButton).Enabled, form => form.AcceptButton.PerformClick());
				Ui.WhenShown<LogonDialog>(dialog => Type(dialog, StandIn.Email, StandIn.Password));
				Ui.WhenShown<CreditNotifierDialog>(dialog => credits = Ui.Find<Label>(dialog, "lbl_Credits").Text);
				// With all three handlers registered, this one call runs the operation dialog, the
				// logon, the timestamp, and the credit notice.
				service.OperationCreate(null, file);
			});

			TimeStampToken token = new TimeStampToken(new CmsSignedData(File.ReadAllBytes(file + ".tms")));
			Assert.Equal(new System.Security.Cryptography.SHA256Managed().ComputeHash(File.ReadAllBytes(file)), token.TimeStampInfo.GetMessageImprintDigest());
			// The cache path is relative, so it resolves against the current directory.
			Assert.True(File.Exists(Path.Combine("EvnotiaCache", "e.txt.tms")));
			// A timestamp costs one credit, and the notice must show the balance after that debit.
			Assert.Equal((before - 1).ToString(), credits);
		}
	}
}
