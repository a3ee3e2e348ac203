// Stands in for the Evnotia server: the remote JALLELIX.Evnotia.IApplication (and
// IApplicationVersion) that JALLELIX.Evnotia.WinControls' Connection calls over .NET Remoting, the
// mobile operator that asks the phone's owner to approve a signature, and the web server that
// hands out the installer of a newer client version.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;

namespace EvnotiaService
{
	/// <summary>
	/// Command line: EvnotiaService.exe PORT DATAFILE. Serves IApplication at
	/// http://127.0.0.1:PORT/Application.rem and the installer at http://127.0.0.1:PORT+1/. Reads
	/// commands from its standard input: "approve [NUMBER]", "deny [NUMBER]" (the oldest waiting
	/// request, or that number's), "credits EMAIL", "quit"; with its input at an end it serves
	/// until ended.
	/// </summary>
	public static class Program
	{
		public const string ObjectUri = "Application.rem";

		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: EvnotiaService.exe PORT DATAFILE");
				return 2;
			}
			int port = int.Parse(args[0]);
			DataFile data = DataFile.Load(args[1]);
			Application application = new Application(data, "http://127.0.0.1:" + (port + 1) + "/");

			IDictionary properties = new Hashtable();
			properties["port"] = port;
			properties["bindTo"] = "127.0.0.1";
			properties["machineName"] = "127.0.0.1";
			BinaryServerFormatterSinkProvider formatter = new BinaryServerFormatterSinkProvider();
			formatter.TypeFilterLevel = TypeFilterLevel.Full;
			ChannelServices.RegisterChannel(new HttpChannel(properties, new BinaryClientFormatterSinkProvider(), formatter), false);
			RemotingServices.Marshal(application, ObjectUri);

			using (Downloads downloads = new Downloads(port + 1, data))
			{
				downloads.Start();
				Console.WriteLine("EvnotiaService on http://127.0.0.1:" + port + "/" + ObjectUri + ", downloads on http://127.0.0.1:" + (port + 1) + "/");
				string line;
				while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				{
					string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
						continue;
					string argument = words.Length > 1 ? words[1] : null;
					if (words[0] == "approve" || words[0] == "deny")
						Console.WriteLine(application.Decide(argument, words[0] == "approve"));
					else if (words[0] == "credits")
						Console.WriteLine(application.DescribeCredits(argument));
					else
						Console.WriteLine("commands: approve [NUMBER], deny [NUMBER], credits EMAIL, quit");
				}
				// Without a console (input at its end) it serves until the process is ended.
				if (line == null)
					System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
			return 0;
		}
	}
}
