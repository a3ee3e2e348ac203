using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.Pkcs11Tokens;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using Xunit;

namespace JALLELIX.Tests.ESignScreens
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

		static void AddStrings()
		{
			IResourceService resources = Ui.Services();
			if (!stringsAdded)
			{
				resources.GetType().GetMethod("AddResourceAssembly").Invoke(resources, new object[] { typeof(PKCS11LibraryListTests).Assembly, "JALLELIX.Tests.ESignScreens.Strings" });
				stringsAdded = true;
			}
		}

		/// <summary>
		/// File.New asks the library's name and file, loads the library and lists it with its
		/// token; the settings page then has a change to save.
		/// </summary>
		[Fact]
		public void NewAddsASoftHsm2LibraryAndListsItsToken()
		{
			AddStrings();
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

		/// <summary>
		/// With the load-default setting present as "false", the page lists the configured
		/// libraries, not the defaults.
		/// </summary>
		[Fact]
		public void TheConfiguredLibrariesAreListedWhenLoadingTheDefaultsIsOff()
		{
			AddStrings();
			Service service = ServiceContainer.Get<Service>();
			service.ESignSection.PKCS11Libraries["SoftHSM2"] = SoftHsmToken.Module;
			service.ESignSection.Settings["LoadDefaultPKCS#11Libraries"] = "false";
			string[] names = null;
			try
			{
				Ui.Run(() =>
				{
					using (FormBase form = new FormBase())
					{
						PKCS11Settings settings = new PKCS11Settings();
						form.Controls.Add(settings);
						form.Show();
						Application.DoEvents();
						ListView list = Ui.Find<ListView>(settings, "libraryList");
						names = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
						((Pkcs11Store)list.GetType().GetField("store", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list)).Clear();
					}
				});
			}
			finally
			{
				service.ESignSection.PKCS11Libraries.Remove("SoftHSM2");
				service.ESignSection.Settings.Remove("LoadDefaultPKCS#11Libraries");
			}
			Assert.Equal(new[] { "SoftHSM2" }, names);
		}
	}
}
