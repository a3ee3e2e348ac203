/*
 * Starts Python servers as child processes on free loopback ports, runs the Mail and WriteFtpFile
 * script tasks against them, and checks the files the servers wrote to disk. Each test makes its
 * own temporary folder, and its finally block kills the server and deletes the folder whether the
 * checks pass or not. StartServer returns only once the port accepts a connection, so the scripts
 * never run before the server listens.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JALLELIX.Xml.Scripting;
using Xunit;

namespace JALLELIX.Tests.Core
{
	// Runs the Mail and WriteFtpFile tasks against Debian's aiosmtpd and pyftpdlib servers on
	// 127.0.0.1 (packages python3-aiosmtpd and python3-pyftpdlib, installed by .ci/run). The script
	// gives User and Password, as Mono's SmtpClient does not support default credentials.
	public class MailFtpTests
	{
		static Process StartServer(int port, string arguments)
		{
			Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			// Tries up to 100 times, 100 ms apart, so roughly ten seconds, and returns on the
			// first successful connection.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (TcpClient client = new TcpClient())
					{
						client.Connect(IPAddress.Loopback, port);
						return server;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			// The process is killed before throwing, so it does not outlive a failed start.
			server.Kill();
			throw new InvalidOperationException("Server did not start: python3 " + arguments);
		}

		static string NewFolder()
		{
			// A Guid in "N" form (32 hex digits, no dashes) gives a new folder name for each call.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		// A stream that gives at most 100 bytes a read, as network streams may.
		class ShortReadStream : MemoryStream
		{
			public ShortReadStream(byte[] bytes) : base(bytes)
			{
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Caps each read at 100 bytes: the 250 test bytes take reads of 100, 100 and 50
				// before 0, so a writer must loop until the stream ends.
				return base.Read(buffer, offset, Math.Min(count, 100));
			}
		}

		[Fact]
		public void MailTaskSendsToLocalSmtpServer()
		{
			int port = WebInvokeTests.FreePort();
			string folder = NewFolder();
			string maildir = Path.Combine(folder, "mail");
			// The Mailbox handler stores each received message as a file under the maildir's "new"
			// folder, which the checks count.
			Process server = StartServer(port, "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + maildir);
			try
			{
				Project project = ScriptProjectTests.Load(@"<Project>
  <Mail Host='127.0.0.1' port='" + port + @"' User='script' Password='secret' From='script@example.org' To='::/root/to'>
    <Subject><Value>Report $(n)</Value></Subject>
    <Body><Value>Total is $(n).</Value></Body>
  </Mail>
</Project>");
				Hashtable variables = new Hashtable();
				variables["$(n)"] = 42;
				// The To address is read from the data node, and $(n) = 42 is filled into both
				// Subject and Body.
				project.Run(variables, ScriptProjectTests.Data("<root><to Display='Ops'>ops@example.org</to></root>"));

				string[] messages = Directory.GetFiles(Path.Combine(maildir, "new"));
				Assert.Single(messages);
				string message = File.ReadAllText(messages[0]);
				Assert.Contains("Subject: Report 42", message);
				Assert.Contains("ops@example.org", message);
				Assert.Contains("Total is 42.", message);

				Project bare = ScriptProjectTests.Load(@"<Project>
  <Mail Host='127.0.0.1' port='" + port + @"' User='script' Password='secret' From='script@example.org' To='ops@example.org'><Body><Value>No subject.</Value></Body></Mail>
  <Mail Host='127.0.0.1' port='" + port + @"' User='script' Password='secret' From='script@example.org' To='ops@example.org'><Subject/><Body><Value>Empty subject.</Value></Body></Mail>
</Project>");
				bare.Run(ScriptProjectTests.Data("<root/>"));
				// Three messages: the first one plus the two from bare, so mail without a Subject
				// element and with an empty Subject is still sent.
				Assert.Equal(3, Directory.GetFiles(Path.Combine(maildir, "new")).Length);
			}
			finally
			{
				server.Kill();
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void WriteFtpFileUploadsToLocalFtpServer()
		{
			int port = WebInvokeTests.FreePort();
			string root = NewFolder();
			// -w allows uploads and -d sets the served folder to root, so uploads land there.
			Process server = StartServer(port, "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + root);
			try
			{
				Project project = ScriptProjectTests.Load(@"<Project>
  <WriteFtpFile FtpPath='ftp://127.0.0.1:" + port + @"/$(name)'><Value>::/root/line/@text</Value></WriteFtpFile>
</Project>");
				Hashtable variables = new Hashtable();
				variables["$(name)"] = "out.txt";
				project.Run(variables, ScriptProjectTests.Data("<root><line text='hello ftp'/></root>"));

				Assert.Equal("hello ftp", File.ReadAllText(Path.Combine(root, "out.txt")));

				byte[] bytes = new byte[250];
				// A fixed seed gives the same 250 bytes on every run.
				new Random(1).NextBytes(bytes);
				variables["$(data)"] = new ShortReadStream(bytes);
				ScriptProjectTests.Load(@"<Project>
  <WriteFtpFile FtpPath='ftp://127.0.0.1:" + port + @"/big.bin'><Value>$(data)</Value></WriteFtpFile>
</Project>").Run(variables, ScriptProjectTests.Data("<root/>"));
				// The upload must match byte for byte, which holds only if every short read was
				// written.
				Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(root, "big.bin")));
			}
			finally
			{
				server.Kill();
				Directory.Delete(root, true);
			}
		}
	}
}
