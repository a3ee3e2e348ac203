using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace JALLELIX.Tests.EvnotiaScreens
{
	/// <summary>
	/// Runs this folder's tests in an application domain of their own with a copy of the test
	/// configuration, which the logon saves into. Under Mono, a test that reads the shared
	/// configuration file while it is being saved sees no sections for the rest of the run.
	/// </summary>
	public class Isolated : MarshalByRefObject
	{
		const string DomainName = "EvnotiaScreens";
		static readonly object gate = new object();
		static Isolated runner;

		/// <summary>
		/// Outside the test domain, runs the calling test method there and gives true (the caller
		/// returns); inside it, gives false (the caller goes on with its body). A class fixture
		/// given goes to the test class's constructor there (the stand-in, as a remote object).
		/// </summary>
		public static bool Elsewhere(object test, object fixture = null, [CallerMemberName] string method = null)
		{
			if (AppDomain.CurrentDomain.FriendlyName == DomainName)
				return false;
			lock (gate)
			{
				if (runner == null)
				{
					AppDomainSetup setup = new AppDomainSetup();
					setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
					// A copy: the logon saves into the configuration file, which the other tests
					// read meanwhile.
					setup.ConfigurationFile = Path.Combine(Path.GetTempPath(), "evnotiascreens-" + Guid.NewGuid().ToString("N") + ".config");
					File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, setup.ConfigurationFile);
					AppDomain domain = AppDomain.CreateDomain(DomainName, null, setup);
					runner = (Isolated)domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName);
				}
			}
			runner.Invoke(test.GetType().FullName, method, fixture);
			return true;
		}

		public void Invoke(string type, string method, object fixture)
		{
			Type testType = typeof(Isolated).Assembly.GetType(type, true);
			try
			{
				testType.GetMethod(method).Invoke(Activator.CreateInstance(testType, fixture == null ? new object[0] : new[] { fixture }), null);
			}
			catch (TargetInvocationException e)
			{
				// The failure crosses back as a plain exception, whatever its own type.
				throw new Exception(e.InnerException.ToString());
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
