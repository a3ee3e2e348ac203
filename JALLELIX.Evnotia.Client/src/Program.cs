using System;
using System.Windows.Forms;
using JALLELIX.Evnotia.WinControls;

namespace JALLELIX.Evnotia.Client
{
	/// <summary>
	/// The Evnotia launcher: registers the services the libraries only look up, creates
	/// JALLELIX.Evnotia.WinControls' Service and runs one verb of its command line, as Explorer's
	/// verbs and the start menu call it once a file.
	/// </summary>
	public static class Program
	{
		public const string Usage = "usage: JALLELIX.Evnotia.Client.exe create FILE | verify FILE.tms|FILE.sig | history | about | checkversion | seticons FILE.ico...";

		private static readonly string[] Verbs = { "create", "verify", "history", "about", "checkversion", "seticons" };

		[STAThread]
		public static int Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			return Run(args);
		}

		/// <summary>
		/// Runs one verb: create (timestamp or mobile-sign FILE), verify (a .tms or .sig),
		/// history, about, checkversion (1 when an installer was started) or seticons (writes the
		/// named icons). Gives 2 for an unknown command line, 3 after an error.
		/// </summary>
		public static int Run(string[] args)
		{
			string verb = args.Length > 0 ? args[0].ToLowerInvariant() : null;
			bool withFile = verb == "create" || verb == "verify";
			if (Array.IndexOf(Verbs, verb) < 0 || (withFile && args.Length != 2))
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}

			Start();
			Service service = ServiceContainer.Get<Service>();
			using (Form owner = new Form())
			{
				// Dialogs and OpenFile need a window with a handle as their owner; it is not shown.
				owner.ShowInTaskbar = false;
				owner.Text = "Evnotia";
				IntPtr handle = owner.Handle;

				// Errors outside the dialogs' message loops go where the Service sends those in
				// them: reported to the server and shown.
				try
				{
					switch (verb)
					{
						case "create":
							service.OperationCreate(owner, args[1]);
							return 0;
						case "verify":
							service.VerifyFile(owner, args[1]);
							return 0;
						case "history":
							service.HistoryBrowse(owner);
							return 0;
						case "about":
							using (AboutDialog dialog = new AboutDialog())
								dialog.ShowDialog(owner);
							return 0;
						case "checkversion":
							// An installer started: the program exits for it.
							return service.CheckNewVersion() ? 1 : 0;
						case "seticons":
						default:
							string[] paths = new string[args.Length - 1];
							Array.Copy(args, 1, paths, 0, paths.Length);
							service.IconsSetup(SetupType.Install, paths);
							return 0;
					}
				}
				catch (Exception e)
				{
					Service.LogError(e);
					return 3;
				}
			}
		}

		/// <summary>
		/// Registers JALLELIX's ResourceService and JALLELIX.Windows.Forms' IconService (internal,
		/// with private constructors; ResourceService reads this program's resources section), then
		/// JALLELIX.Evnotia.WinControls' Service, which reads the evnotia.wincontrols section. Done
		/// once a process.
		/// </summary>
		public static void Start()
		{
			if (ServiceContainer.IsExisting(typeof(Service)))
				return;
			ServiceContainer.Add(Create("JALLELIX.ResourceService, JALLELIX"));
			ServiceContainer.Add(Create("JALLELIX.Windows.Forms.IconService, JALLELIX.Windows.Forms"));
			ServiceContainer.Add(new Service());
		}

		private static IService Create(string typeName)
		{
			return (IService)Activator.CreateInstance(Type.GetType(typeName, true), true);
		}
	}
}
