using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit.Sdk;

namespace JALLELIX.Tests.EvnotiaLauncher
{
	/// <summary>
	/// The stand-in and an application domain that runs the Evnotia client program with its own
	/// configuration file (JALLELIX.Evnotia.Client.exe.config), pointed at the stand-in's port
	/// and at folders of this run.
	/// </summary>
	public class ProgramFixture : IDisposable
	{
		public readonly StandIn Server = new StandIn();
		private readonly AppDomain domain;
		private readonly Runner runner;

		public ProgramFixture()
		{
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			string config = Path.Combine(Server.Folder, "JALLELIX.Evnotia.Client.exe.config");
			string text = File.ReadAllText(Path.Combine(bin, "JALLELIX.Evnotia.Client.exe.config"))
				.Replace("http://127.0.0.1:8085/", "http://127.0.0.1:" + Server.Port + "/")
				.Replace("certsPath=\"Certs\"", "certsPath=\"" + Path.Combine(Server.Folder, "certs") + "\" cacheFolder=\"" + Path.Combine(Server.Folder, "cache") + "\"");
			File.WriteAllText(config, text);

			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = bin;
			setup.ConfigurationFile = config;
			domain = AppDomain.CreateDomain("JALLELIX.Evnotia.Client", null, setup);
			runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
		}

		/// <summary>
		/// Runs the static method <paramref name="body"/>(StandIn) of ProgramTests in the
		/// program's domain, on an STA thread, failing with what it threw.
		/// </summary>
		public void Run(string body)
		{
			string error = runner.Run(typeof(ProgramTests).FullName, body, Server);
			if (error != null)
				throw new XunitException(error + Environment.NewLine + "The stand-in wrote:" + Environment.NewLine + Server.Output);
		}

		public void Dispose()
		{
			Server.Dispose();
		}

		public class Runner : MarshalByRefObject
		{
			public string Run(string type, string body, StandIn server)
			{
				MethodInfo method = Type.GetType(type, true).GetMethod(body, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
				Exception error = null;
				Thread thread = new Thread(() =>
				{
					try
					{
						method.Invoke(null, new object[] { server });
					}
					catch (TargetInvocationException e)
					{
						error = e.InnerException;
					}
				});
				thread.IsBackground = true;
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				if (!thread.Join(TimeSpan.FromSeconds(120)))
					return body + " did not end within 120 s; open windows: " + string.Join(", ", System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Select(f => f.GetType().Name + " \"" + f.Text + "\" " + (f.Visible ? "shown" : "hidden")));
				return error == null ? null : error.ToString();
			}

			public override object InitializeLifetimeService()
			{
				return null;
			}
		}
	}
}
