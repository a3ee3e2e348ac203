using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("JALLELIX.Tests.TestFramework", "JALLELIX.Tests")]

namespace JALLELIX.Tests
{
	/// <summary>
	/// Registers the services before any test runs, while their configuration sections can still
	/// be read: in the tests' application domain, Mono reads no section of the test configuration
	/// through ConfigurationManager.GetSection once System.Web.Services (a WSDL, a SOAP client) has
	/// been used.
	/// </summary>
	public class TestFramework : XunitTestFramework
	{
		public TestFramework(IMessageSink messageSink) : base(messageSink)
		{
			EvnotiaScreens.Client.Start();
		}
	}
}
