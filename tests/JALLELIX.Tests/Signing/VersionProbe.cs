using System;
using System.Windows.Forms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Tests.WinForms;

namespace JALLELIX.Tests.Signing
{
	/// <summary>
	/// Runs ESign.WinControls' VersionChecker in an application domain of its own: under Mono, once a SOAP
	/// client call is made, the process's configuration sections read as missing (see
	/// EvnotiaScreens' Isolated), and the other tests need them.
	/// </summary>
	public class VersionProbe : MarshalByRefObject
	{
		private static VersionProbe probe;

		/// <summary>
		/// The probe in its domain, made once; the domain stays loaded (Mono has crashed after
		/// unloading a domain that ran Windows Forms).
		/// </summary>
		public static VersionProbe Instance
		{
			get
			{
				if (probe == null)
				{
					AppDomainSetup setup = new AppDomainSetup();
					setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
					setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
					AppDomain domain = AppDomain.CreateDomain("Signing", null, setup);
					probe = (VersionProbe)domain.CreateInstanceAndUnwrap(typeof(VersionProbe).Assembly.FullName, typeof(VersionProbe).FullName);
				}
				return probe;
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Check(false) against the service, answering its message boxes in turn; gives the result,
		/// the downloaded file and the last message.
		/// </summary>
		public string[] Check(string serviceUrl, params DialogResult[] answers)
		{
			Type checkerType = typeof(Service).Assembly.GetType("JALLELIX.ESign.WinControls.VersionChecker", true);
			string[] seen = new string[3];
			Ui.Run(() =>
			{
				object checker = Activator.CreateInstance(checkerType, serviceUrl, "ESign");
				Answer(answers, 0, seen);
				seen[0] = checkerType.GetMethod("Check").Invoke(checker, new object[] { false }).ToString();
				seen[1] = (string)checkerType.GetProperty("DownloadedFile").GetValue(checker);
			});
			return seen;
		}

		private static void Answer(DialogResult[] answers, int index, string[] seen)
		{
			Ui.AnswerMessageBox(answers[index], box =>
			{
				seen[2] = Ui.MessageText(box);
				if (index + 1 < answers.Length)
					Answer(answers, index + 1, seen);
			});
		}
	}
}
