// Stands in for the outside servers the clients call: an RFC 3161 timestamp authority (HTTP and
// TCP), an OCSP responder and a CRL distribution point, all on 127.0.0.1, over a test PKI.
using System;
using System.Threading;

namespace LocalServices
{
	/// <summary>
	/// Command line: LocalServices.exe PORT FOLDER [TCPPORT] [-version VERSION] [-update FILE].
	/// HTTP on PORT, the TCP timestamp service on TCPPORT (default PORT + 1); the root certificate
	/// and the signers' PFX files go into FOLDER, the moniker's files to sign are read from
	/// FOLDER/moniker. The version service offers VERSION as the newest, FILE as its download.
	/// Runs until Enter is pressed or the process is ended.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: LocalServices.exe PORT FOLDER [TCPPORT] [-version VERSION] [-update FILE]");
				return 2;
			}
			int port = int.Parse(args[0]);
			int tcpPort = args.Length > 2 && !args[2].StartsWith("-") ? int.Parse(args[2]) : port + 1;
			using (Services services = new Services(port, tcpPort, args[1]))
			{
				int option = Array.IndexOf(args, "-version");
				if (option > 0 && option + 1 < args.Length)
					services.Versions.Version = new Version(args[option + 1]);
				option = Array.IndexOf(args, "-update");
				if (option > 0 && option + 1 < args.Length)
					services.Versions.UpdateFile = args[option + 1];
				services.Start();
				Console.WriteLine("LocalServices on " + services.BaseUrl + " (TCP timestamps on 127.0.0.1:" + tcpPort + "), files in " + args[1]);
				if (Console.IsInputRedirected)
					Thread.Sleep(Timeout.Infinite);
				Console.ReadLine();
			}
			return 0;
		}
	}
}
