using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Client;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using Xunit;

namespace JALLELIX.Tests.ClientStart
{
	[Collection("WinForms")]
	public class ShellTests
	{
		/// <summary>
		/// Runs the program's Main in an application domain of its own with the program's
		/// JALLELIX.Client.exe.config, looks at the window once it is idle and closes it: the
		/// bar holds ESign's commands, those that need no open file enabled.
		/// </summary>
		[Fact]
		public void MainShowsTheWindowAndEndsWhenItCloses()
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = bin;
			setup.ConfigurationFile = Path.Combine(bin, "JALLELIX.Client.exe.config");
			// The domain stays loaded: Mono has crashed after unloading a domain that ran Windows
			// Forms while another such domain (EvnotiaScreens', Signing's) lives on.
			AppDomain domain = AppDomain.CreateDomain("JALLELIX.Client", null, setup);
			Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
			string seen = probe.Run();

			Assert.Equal("JALLELIX ESign|icon|Open,,-Sign,-Extract,,Settings,,Help|FileViewer", seen);
		}

		public class Probe : MarshalByRefObject
		{
			public string Run()
			{
				string seen = null;
				Exception error = null;
				Thread thread = new Thread(() =>
				{
					EventHandler idle = null;
					idle = delegate
					{
						MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
						if (form == null || !form.Visible)
							return;
						Application.Idle -= idle;
						// Looks once ESign.Load has run on Shown and the bar has had its idle update.
						System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
						timer.Interval = 300;
						timer.Tick += delegate
						{
							timer.Stop();
							seen = form.Text
								+ "|" + (ServiceContainer.Get<IIconService>().GetImageIndex("sign") >= 0 ? "icon" : "no icon")
								+ "|" + string.Join(",", form.Controls.OfType<CommandBar>().Single().Items.Cast<ToolStripItem>().Select(i => (i.Enabled ? "" : "-") + i.Text))
								+ "|" + form.ActiveControl.GetType().Name;
							form.Close();
						};
						timer.Start();
					};
					Application.Idle += idle;
					try { Program.Main(); }
					catch (Exception e) { error = e; }
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				if (!thread.Join(TimeSpan.FromSeconds(60)))
					throw new TimeoutException("The program did not end within 60 s.");
				if (error != null)
					throw new Exception("Main failed: " + error);
				return seen;
			}
		}
	}
}
