// Stands in for the outside servers the clients call: one HTTP listener on 127.0.0.1 whose paths
// lead to the timestamp authority, the OCSP responder, the CRLs, the licence and version service
// and the moniker's site, plus the TCP timestamp port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace LocalServices
{
	/// <summary>
	/// Starts the test PKI and the listeners. <see cref="Handlers"/> maps a request path to the
	/// code that answers it; more services are added by adding paths.
	/// </summary>
	public class Services : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, Action<HttpListenerContext>> handlers = new Dictionary<string, Action<HttpListenerContext>>(StringComparer.OrdinalIgnoreCase);
		private readonly TestPki pki;
		private readonly TimestampAuthority tsa;
		private readonly VersionService versions;
		private readonly MonikerService moniker;
		private readonly int port;
		private Thread thread;

		/// <summary>
		/// Makes the test PKI (its certificates name this server's URLs) and writes its files
		/// into folder.
		/// </summary>
		public Services(int port, int tcpPort, string folder)
		{
			this.port = port;
			pki = new TestPki(BaseUrl);
			pki.WriteFiles(folder);

			tsa = new TimestampAuthority(pki, tcpPort);
			OcspResponder ocsp = new OcspResponder(pki);
			CrlDistribution crl = new CrlDistribution(pki);

			handlers["/tsa"] = tsa.Handle;
			handlers["/ocsp"] = ocsp.Handle;
			handlers[TestPki.CrlPath] = crl.Handle;
			handlers[LicenseService.Path] = LicenseService.Handle;

			// The version service shares the licence service's URL; other actions go on to it.
			versions = new VersionService(BaseUrl);
			handlers[LicenseService.Path] = versions.Handle;
			handlers[VersionService.DownloadPath] = versions.HandleDownload;
			moniker = new MonikerService(BaseUrl, folder);
			handlers[MonikerService.RequestPath] = moniker.HandleRequest;
			handlers[MonikerService.FilePath] = moniker.HandleFile;
			handlers[MonikerService.UploadPath] = moniker.HandleUpload;

			listener.Prefixes.Add(BaseUrl);
		}

		/// <summary>http://127.0.0.1:PORT/</summary>
		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		/// <summary>The timestamp service's URL over HTTP.</summary>
		public string TimestampUrl
		{
			get { return BaseUrl + "tsa"; }
		}

		/// <summary>The timestamp service's address over TCP, as host:port.</summary>
		public string TimestampTcpAddress
		{
			get { return "127.0.0.1:" + tsa.TcpPort; }
		}

		public TestPki Pki
		{
			get { return pki; }
		}

		public VersionService Versions
		{
			get { return versions; }
		}

		public MonikerService Moniker
		{
			get { return moniker; }
		}

		public IDictionary<string, Action<HttpListenerContext>> Handlers
		{
			get { return handlers; }
		}

		public void Start()
		{
			listener.Start();
			tsa.StartTcp();
			thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Dispatch(context); });
			}
		}

		private void Dispatch(HttpListenerContext context)
		{
			try
			{
				Action<HttpListenerContext> handler;
				if (handlers.TryGetValue(context.Request.Url.AbsolutePath, out handler))
					handler(context);
				else
					context.Response.StatusCode = 404;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				context.Response.StatusCode = 500;
			}
			finally
			{
				context.Response.Close();
			}
		}

		/// <summary>Reads the whole request body.</summary>
		public static byte[] ReadBody(HttpListenerContext context)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				context.Request.InputStream.CopyTo(ms);
				return ms.ToArray();
			}
		}

		/// <summary>Sends body with the given content type.</summary>
		public static void Reply(HttpListenerContext context, string contentType, byte[] body)
		{
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		public void Dispose()
		{
			tsa.StopTcp();
			if (listener.IsListening)
				listener.Stop();
			listener.Close();
		}
	}
}
