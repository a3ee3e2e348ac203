using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace JALLELIX.Tests.EvnotiaLauncher
{
	/// <summary>
	/// The Evnotia service stand-in (stubs/EvnotiaService) as the README starts it, on a free
	/// port with a data file of its own; its console is driven through standard input and
	/// output. Reached from the program's application domain (and EvnotiaScreens') as a remote
	/// object.
	/// </summary>
	public class StandIn : MarshalByRefObject, IDisposable
	{
		public const string Email = "demo@example.com";
		public const string Password = "secret";
		public const string Mobile = "05001234567";
		/// <summary>A second member, whom EvnotiaScreens locks with wrong passwords.</summary>
		public const string Other = "other@example.com";

		private readonly Process process;
		private readonly List<string> output = new List<string>();

		public readonly string Folder = Path.Combine(Path.GetTempPath(), "evnotialauncher-" + Guid.NewGuid().ToString("N"));
		public readonly int Port;

		public StandIn()
		{
			Directory.CreateDirectory(Folder);
			// The "installer" of the newer version: a program that starts under Mono.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvnotiaService.exe"), Path.Combine(Folder, "setup.exe"));
			string data = Path.Combine(Folder, "members.data");
			File.WriteAllLines(data, new[]
			{
				"member " + Email + " " + Password + " 100 2099-12-31 Demo User",
				"member " + Other + " " + Password + " 100 2099-12-31 Other User",
				"mobile " + Mobile + " 12345678901 Demo Signer",
				"version 99.0.0.0 setup.exe",
			});

			// The stand-in also serves downloads on the next port.
			while (true)
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				Port = ((IPEndPoint)free.LocalEndpoint).Port;
				TcpListener next = new TcpListener(IPAddress.Loopback, Port + 1);
				try
				{
					next.Start();
					next.Stop();
					break;
				}
				catch (SocketException)
				{
				}
				finally
				{
					free.Stop();
				}
			}

			ProcessStartInfo start = new ProcessStartInfo("mono", "EvnotiaService.exe " + Port + " \"" + data + "\"");
			start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			process = Process.Start(start);
			process.OutputDataReceived += (sender, e) =>
			{
				if (e.Data != null)
					lock (output)
					{
						output.Add(e.Data);
						Monitor.PulseAll(output);
					}
			};
			process.BeginOutputReadLine();
			WaitFor("EvnotiaService on", 0);
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + Port + "/Application.rem"; }
		}

		/// <summary>Everything the stand-in wrote, a line each.</summary>
		public string Output
		{
			get { lock (output) return string.Join(Environment.NewLine, output); }
		}

		public int Lines
		{
			get { lock (output) return output.Count; }
		}

		/// <summary>
		/// Waits for an output line, after the first <paramref name="from"/> lines, that starts
		/// with <paramref name="prefix"/>.
		/// </summary>
		public string WaitFor(string prefix, int from)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			lock (output)
			{
				while (true)
				{
					string line = output.Skip(from).FirstOrDefault(l => l.StartsWith(prefix));
					if (line != null)
						return line;
					if (DateTime.Now > end || process.HasExited)
						throw new TimeoutException("The stand-in wrote no \"" + prefix + "\" line; it wrote: " + string.Join(" / ", output));
					Monitor.Wait(output, 500);
				}
			}
		}

		/// <summary>Gives a command on the stand-in's console and waits for its answer.</summary>
		public string Command(string command)
		{
			int from = Lines;
			process.StandardInput.WriteLine(command);
			lock (output)
			{
				DateTime end = DateTime.Now.AddSeconds(30);
				while (output.Count == from && DateTime.Now < end)
					Monitor.Wait(output, 500);
				return output.Skip(from).First();
			}
		}

		public int Credits()
		{
			string[] words = Command("credits " + Email).Split(' ');
			return int.Parse(words[1]);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Dispose()
		{
			if (!process.HasExited)
			{
				process.StandardInput.WriteLine("quit");
				if (!process.WaitForExit(5000))
					process.Kill();
			}
			Directory.Delete(Folder, true);
		}
	}
}
