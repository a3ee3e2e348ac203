using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Client;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Tests.ShellJobs
{
	/// <summary>
	/// Runs JALLELIX.Client.exe's Main in an application domain of its own, with a configuration
	/// written for the test (trusted folder, transfer handler, stand-in URLs), and walks the
	/// steps of a <see cref="Probe"/> in the running shell, one a timer tick.
	/// </summary>
	public static class Shell
	{
		/// <summary>
		/// The program's configuration with the esign section and appSettings given.
		/// </summary>
		public static string WriteConfig(string folder, string esign, string appSettings)
		{
			string file = Path.Combine(folder, "JALLELIX.Client.exe.config");
			File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""resources"" type=""JALLELIX.Configuration.ResourceConfiguration, JALLELIX"" />
    <section name=""esign"" type=""JALLELIX.ESign.WinControls.Configuration.Section, JALLELIX.ESign.WinControls"" />
  </configSections>
  <appSettings>" + appSettings + @"</appSettings>
  <resources language=""en-US"">
    <assemblies>
      <assembly assembly=""JALLELIX.Client.exe"" baseName=""JALLELIX.Client.Strings"" />
    </assemblies>
  </resources>
  " + esign + @"
  <system.net>
    <defaultProxy enabled=""true"">
      <proxy usesystemdefault=""False"" bypassonlocal=""True"" />
    </defaultProxy>
  </system.net>
</configuration>");
			return file;
		}

		/// <summary>
		/// Runs the probe's steps in the shell started with the configuration file; gives back
		/// what the probe saw.
		/// </summary>
		public static string[] Run<T>(string configFile, params string[] data) where T : Probe
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = bin;
			setup.ConfigurationFile = configFile;
			// The domain is not unloaded: Mono 6.8 then crashes (SIGSEGV) in generic code of
			// JALLELIX.Windows.Forms' ListView<T> when a later domain runs it again.
			AppDomain domain = AppDomain.CreateDomain("ShellJobs", null, setup);
			Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
			return probe.Run(data);
		}

		/// <summary>
		/// Code that runs in the shell's application domain.
		/// </summary>
		public abstract class Probe : MarshalByRefObject
		{
			protected readonly List<string> Seen = new List<string>();
			protected string[] Data;
			protected MainForm Form;

			protected abstract IEnumerable<Action> Steps();

			public string[] Run(string[] data)
			{
				Data = data;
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
						Form = form;
						// After the messages already queued (Shown, which runs ESign.Load).
						form.BeginInvoke((MethodInvoker)delegate { Walk(Steps().GetEnumerator(), e => error = e); });
					};
					Application.Idle += idle;
					try { Program.Main(); }
					catch (Exception e) { error = e; }
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				if (!thread.Join(TimeSpan.FromSeconds(90)))
					throw new TimeoutException("The shell did not end within 90 s: " + string.Join(" / ", Seen));
				if (error != null)
					throw new Exception("Failed in the shell: " + error + "\nSeen: " + string.Join(" / ", Seen));
				return Seen.ToArray();
			}

			/// <summary>
			/// One step a tick, the timer stopped while a step runs (a step may wait in a modal
			/// dialog); the window closes after the last step or a failing one.
			/// </summary>
			void Walk(IEnumerator<Action> steps, Action<Exception> fail)
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					timer.Stop();
					try
					{
						if (steps.MoveNext())
						{
							steps.Current();
							timer.Start();
							return;
						}
					}
					catch (Exception e)
					{
						fail(e);
					}
					timer.Dispose();
					foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
						open.Close();
					Form.Close();
				};
				timer.Start();
			}

			/// <summary>The command bar's item for the command, in the bar or a drop-down.</summary>
			protected ToolStripItem Item(string text)
			{
				CommandBar bar = Form.Controls.OfType<CommandBar>().Single();
				IEnumerable<ToolStripItem> items = bar.Items.Cast<ToolStripItem>();
				items = items.Concat(items.OfType<ToolStripDropDownItem>().SelectMany(d => d.DropDownItems.Cast<ToolStripItem>()));
				return items.Single(i => i.Text == text);
			}

			/// <summary>Clicks the bar's item, as a user does: nothing happens when it is disabled.</summary>
			protected void Click(string text)
			{
				Item(text).PerformClick();
			}

			/// <summary>
			/// Once a T is shown, runs the steps on it one a tick (the timer stopped while a step
			/// runs, as a step may open a dialog of its own).
			/// </summary>
			protected void When<T>(params Action<T>[] steps) where T : Form
			{
				WinForms.Ui.WhenShown<T>(form =>
				{
					int next = 0;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 100;
					timer.Tick += delegate
					{
						timer.Stop();
						try
						{
							if (next < steps.Length)
							{
								steps[next++](form);
								timer.Start();
								return;
							}
						}
						catch (Exception e)
						{
							Seen.Add("failed: " + e);
							form.Close();
						}
						timer.Dispose();
					};
					timer.Start();
				});
			}

			/// <summary>Answers the next message box, noting its text.</summary>
			protected void Answer(DialogResult result)
			{
				WinForms.Ui.AnswerMessageBox(result, box => Seen.Add("message: " + WinForms.Ui.MessageText(box)));
			}

			/// <summary>
			/// Answers the next file dialog with the file (Mono's dialog: the name set, closed
			/// with OK without its own checks).
			/// </summary>
			protected static void ChooseFile(params string[] fileNames)
			{
				if (fileNames.Length == 0)
					return;
				WinForms.Ui.WhenShown(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", f =>
				{
					object dialog = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
					if (dialog is FolderBrowserDialog)
						((FolderBrowserDialog)dialog).SelectedPath = fileNames[0];
					else
					{
						((FileDialog)dialog).FileName = fileNames[0];
						typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, true);
					}
					f.DialogResult = DialogResult.OK;
					ChooseFile(fileNames.Skip(1).ToArray());
				});
			}

			/// <summary>The control of the given name in the form (or dialog).</summary>
			protected static T Find<T>(Control parent, string name) where T : Control
			{
				return WinForms.Ui.Find<T>(parent, name);
			}
		}
	}
}
