// Stands in for the Evnotia web server that hands out the installer of the newest client version
// (the address CheckNewVersion announces), with its Content-Length as the client needs.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace EvnotiaService
{
	public class Downloads : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly DataFile data;

		public Downloads(int port, DataFile data)
		{
			this.data = data;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Serve()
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
				using (HttpListenerResponse response = context.Response)
				{
					if (data.InstallerPath == null || context.Request.Url.AbsolutePath != "/" + Path.GetFileName(data.InstallerPath))
					{
						response.StatusCode = 404;
						continue;
					}
					byte[] bytes = File.ReadAllBytes(data.InstallerPath);
					response.ContentType = "application/octet-stream";
					response.ContentLength64 = bytes.Length;
					response.OutputStream.Write(bytes, 0, bytes.Length);
					Console.WriteLine("download: " + data.InstallerPath);
				}
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
