/*
 * Exercises the Evnotia timestamp and signature viewers, the result cache and the history list
 * against files made in fresh temporary folders. Every test first hands itself to
 * Isolated.Elsewhere, so its body runs only inside the separate application domain and the outer
 * call just returns. Verify drives a dialog inside Ui.Run and polls its message label until a
 * verdict appears. It then waits until the checked file can be opened exclusively, so that Change
 * and the next Verify are not blocked. The two viewer tests verify once, append to the file, and
 * verify again to see the verdict turn.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Evnotia.WinControls;
using JALLELIX.Tests.EvnotiaLauncher;
using JALLELIX.Tests.WinForms;
using Xunit;

namespace JALLELIX.Tests.EvnotiaScreens
{
	[Collection("WinForms")]
	public class ViewerTests
	{
		static string NewFile(string name)
		{
			// A new folder per call keeps names like a.txt from clashing between tests and runs.
			string folder = Path.Combine(Path.GetTempPath(), "evnotiascreens-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, name);
			File.WriteAllText(file, "The contract, as agreed.");
			return file;
		}

		/// <summary>
		/// Appends to the file once the viewer's hashing thread has let it go.
		/// </summary>
		static void Change(string file)
		{
			// Up to 51 attempts with 100 ms between them, so about five seconds before the last
			// IOException is rethrown.
			for (int tries = 0; ; tries++)
			{
				try
				{
					File.AppendAllText(file, " And more.");
					return;
				}
				catch (IOException)
				{
					if (tries == 50)
						throw;
					Thread.Sleep(100);
				}
			}
		}

		static bool IsFree(string file)
		{
			try
			{
				// An exclusive read-write open fails with IOException while any other handle, such
				// as the hashing thread's, still holds the file.
				File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// Verifies the file in its dialog, as Service.VerifyFile does, and waits for the result
		/// message once the content is hashed. Gives the message and the signer name, if any.
		/// </summary>
		static string[] Verify(string path)
		{
			Client.Start();
			string[] shown = null;
			Ui.Run(() =>
			{
				// The extension picks the dialog: ".tms" gives a TimestampDialog, anything else a
				// SignatureDialog.
				using (Form dialog = path.EndsWith(".tms") ? (Form)new TimestampDialog() : new SignatureDialog())
				{
					CryptedFileViewer viewer = dialog is TimestampDialog ? (CryptedFileViewer)((TimestampDialog)dialog).Viewer : ((SignatureDialog)dialog).Viewer;
					dialog.Show();
					viewer.Verify(path);
					LinkLabel message = Ui.Find<LinkLabel>(viewer, "lbl_Message");
					// One 30-second deadline covers both waits below, so a stuck viewer ends the
					// wait with whatever text the label has by then.
					DateTime end = DateTime.Now.AddSeconds(30);
					// Both prefixes are checked because "Invalid" does not start with "Valid";
					// Application.DoEvents lets the viewer's updates reach the label.
					while (!message.Text.StartsWith("Valid") && !message.Text.StartsWith("Invalid") && DateTime.Now < end)
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
					// The hashing thread lets the file go only after its last call on this thread.
					while (!IsFree(path.Substring(0, path.Length - 4)) && DateTime.Now < end)
					{
						// The file polled is the one that was hashed: the path loses its
						// four-character extension, so "a.txt.tms" becomes "a.txt".
						Application.DoEvents();
						Thread.Sleep(20);
					}
					// Searched through nested controls; when the viewer has no signer label, the
					// second slot of the result is null.
					Control[] signer = viewer.Controls.Find("lbl_SignerName", true);
					shown = new[] { message.Text, signer.Length > 0 ? signer[0].Text : null };
				}
			});
			return shown;
		}

		[Fact]
		public void TimestampViewerVerifiesTheTokenAndSeesTheFileChange()
		{
			if (Isolated.Elsewhere(this))
				return;
			string file = NewFile("a.txt");
			// The token is made over the SHA-256 hash of the file as first written, so appending
			// later must make it fail.
			byte[] hash = new System.Security.Cryptography.SHA256Managed().ComputeHash(File.ReadAllBytes(file));
			File.WriteAllBytes(file + ".tms", new EvnotiaService.Signing().Timestamp(hash));

			Assert.Equal("Valid: a.txt is unchanged since its time stamp.", Verify(file + ".tms")[0]);
			Change(file);
			// After Change the content no longer matches the hash taken before it.
			Assert.Equal("Invalid: a.txt has changed. Choose the file", Verify(file + ".tms")[0]);
		}

		[Fact]
		public void SignatureViewerShowsTheSignerAndSeesTheFileChange()
		{
			if (Isolated.Elsewhere(this))
				return;
			string file = NewFile("b.txt");
			byte[] hash = new System.Security.Cryptography.SHA256Managed().ComputeHash(File.ReadAllBytes(file));
			File.WriteAllBytes(file + ".sig", new EvnotiaService.Signing().Sign(StandIn.Mobile, "12345678901", "Demo Signer", hash));

			string[] shown = Verify(file + ".sig");
			Assert.Equal("Valid: b.txt is unchanged since it was signed.", shown[0]);
			Assert.Equal("Demo Signer", shown[1]);
			Change(file);
			Assert.Equal("Invalid: b.txt has changed. Choose the file", Verify(file + ".sig")[0]);
		}

		[Fact]
		public void CacheFileCopiesTheResultIntoTheCacheFolderReadOnly()
		{
			if (Isolated.Elsewhere(this))
				return;
			string file = NewFile("d.txt.tms");
			Service service = Client.Start();
			service.CacheFile(null, file);
			// Relative to the current directory, which is where the test expects CacheFile to
			// write.
			string cached = Path.Combine("EvnotiaCache", "d.txt.tms");
			Assert.Equal(File.ReadAllText(file), File.ReadAllText(cached));
			// Only the ReadOnly bit of the attributes is tested.
			Assert.True((File.GetAttributes(cached) & FileAttributes.ReadOnly) != 0);
		}

		[Fact]
		public void HistoryListsTheSignatureAndTimestampFilesOfTheFolder()
		{
			if (Isolated.Elsewhere(this))
				return;
			string file = NewFile("c.txt");
			File.WriteAllText(file + ".tms", "");
			// Path.ChangeExtension replaces ".txt", so this makes c.pdf.sig beside c.txt and
			// c.txt.tms.
			File.WriteAllText(Path.ChangeExtension(file, ".pdf.sig"), "");
			Client.Start();
			string[] names = null;
			Ui.Run(() =>
			{
				using (HistoryDialog dialog = new HistoryDialog())
				{
					dialog.FileList.FolderPath = Path.GetDirectoryName(file);
					dialog.Show();
					// One pass of the message loop after showing, before the items are read.
					Application.DoEvents();
					names = dialog.FileList.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
				}
			});
			// c.txt itself is not expected: only the .sig and .tms files, with c.pdf.sig first.
			Assert.Equal(new[] { "c.pdf.sig", "c.txt.tms" }, names);
		}
	}
}
