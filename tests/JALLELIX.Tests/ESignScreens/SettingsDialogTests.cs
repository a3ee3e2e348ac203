/*
 * Opens SettingsDialog, visits every tab, flips the Base64Output check box and confirms with OK.
 * It then checks that the shared Service configuration took the change and writes it with SaveAs.
 * The finally block resets the setting and deletes the written file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Tests.WinForms;
using Xunit;

namespace JALLELIX.Tests.ESignScreens
{
	[Collection("WinForms")]
	public class SettingsDialogTests
	{
		[Fact]
		public void SettingsDialogOpensWithEveryPageAndSavesAChangeToTheConfig()
		{
			Service service = ServiceContainer.Get<Service>();
			string saved = Path.Combine(Path.GetTempPath(), "esignscreens-" + System.Guid.NewGuid().ToString("N") + ".config");
			Ui.Run(() =>
			{
				using (SettingsDialog dialog = new SettingsDialog())
				{
					TabControl tabs = Ui.Find<TabControl>(dialog, "tab_Settings");
					// Ui.Steps runs these actions on the dialog one after another, in the order
					// given.
					Ui.Steps(dialog,
						() =>
						{
							// No transfer handler is configured, so the transfer page is taken out.
							Assert.Equal(new[] { "page_General", "page_Connection", "page_PKCS11", "page_License", "page_TimeStamp" },
								tabs.TabPages.Cast<TabPage>().Select(p => p.Name).ToArray());
							// Selecting each tab in turn makes each page display before returning
							// to the first one.
							foreach (TabPage page in tabs.TabPages)
								tabs.SelectedTab = page;
							tabs.SelectedIndex = 0;
						},
						() => Ui.Find<CheckBox>(dialog, "chk_Base64Output").Checked = !service.ESignSection.Base64Output,
						() => Ui.Find<Button>(dialog, "ButtonOK").PerformClick());
					// Changing Base64Output marks the dialog as needing a restart.
					Assert.True(dialog.NeedsRestart);
				}
			});
			try
			{
				Assert.True(service.ESignSection.Base64Output);
				service.Configuration.SaveAs(saved);
				string written = File.ReadAllText(saved);
				Assert.Contains("base64Output=\"True\"", written);
				// The saved file also keeps the timestamp server address configured for the tests.
				Assert.Contains("<timestamp serverUrl=\"http://127.0.0.1:1/\"", written);
			}
			finally
			{
				// The setting is put back to false so later tests see the starting value.
				service.ESignSection.Base64Output = false;
				File.Delete(saved);
			}
		}
	}
}
