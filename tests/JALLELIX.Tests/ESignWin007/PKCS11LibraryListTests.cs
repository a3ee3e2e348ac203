using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.Pkcs11006;
using JALLELIX.Tests.WinForms005;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using Xunit;

namespace JALLELIX.Tests.ESignWin007
{
	/// <summary>
	/// The SoftHSM2 collection runs by itself, after the others: the library reads its
	/// configuration when a store loads it, so no other SoftHSM2 test may load it meanwhile, and
	/// this test's windows may not meet those of the WinForms collection.
	/// </summary>
	[CollectionDefinition("SoftHSM2", DisableParallelization = true)]
	public class SoftHsm2Collection
	{
	}

	[Collection("SoftHSM2")]
	public class PKCS11LibraryListTests : IClassFixture<SoftHsmToken>
	{
		static bool stringsAdded;

		/// <summary>
		/// File.New asks the library's name and file, loads the library and lists it with its
		/// token; the settings page then has a change to save.
		/// </summary>
		[Fact]
		public void NewAddsASoftHsm2LibraryAndListsItsToken()
		{
			IResourceService resources = Ui.Services();
			if (!stringsAdded)
			{
				resources.GetType().GetMethod("AddResourceAssembly").Invoke(resources, new object[] { typeof(PKCS11LibraryListTests).Assembly, "JALLELIX.Tests.ESignWin007.Strings" });
				stringsAdded = true;
			}
			string[] row = null;
			bool changed = false;
			Ui.Run(() =>
			{
				using (FormBase form = new FormBase())
				{
					PKCS11Settings settings = new PKCS11Settings();
					settings.Dock = DockStyle.Fill;
					form.Controls.Add(settings);
					form.Show();
					Application.DoEvents();
					ListView list = Ui.Find<ListView>(settings, "libraryList");
					form.ActiveControl = list;

					Ui.WhenShown(f => f is InputDialog && f.Owner == form, f =>
					{
						((InputDialog)f).InputEntry = "SoftHSM2";
						Ui.Find<Button>(f, "ButtonOK").PerformClick();
					});
					Ui.WhenShown(f => f.Text == "Open" && f.Owner == form, f =>
					{
						f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = SoftHsmToken.Module;
						f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
					});
					try
					{
						Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs("File.New", null), list));

						row = list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
						changed = settings.HasChanged;
					}
					finally
					{
						// The list keeps the library loaded; the other SoftHSM2 tests need it released.
						((Pkcs11Store)list.GetType().GetField("store", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list)).Clear();
					}
				}
			});
			Assert.Contains("SoftHSM2", row);
			Assert.Contains("libsofthsm2.so", row);
			Assert.Contains(row, text => text.StartsWith("SoftHSM slot"));
			Assert.True(changed);
		}
	}
}
