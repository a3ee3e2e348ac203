/*
 * Offers and installs a newer program version. Check asks Connection whether a new version exists
 * and, if the user agrees, stores its download address. Install depends on that address, so Check
 * must return true first. Install downloads to a temporary .exe by running DoDownload on a thread
 * pool thread while a modal progress dialog is shown, then starts the file. DoDownload streams the
 * response to disk in adaptively sized chunks, deletes the partial file on failure, and signals
 * End on the callback.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.IO;
using JALLELIX.Windows.Forms;
using System.Threading;
using System.Net;

namespace JALLELIX.Evnotia.WinControls
{
	class VersionChecker
	{
		private string fileName;
		private Uri address;
		public bool Check()
		{
			// Any exception in the check is swallowed, so the method returns true only when a new
			// version exists and the user answers Yes.
			bool value = false;
			try
			{
				using(Connection c = new Connection(null))
				{
					string path;
					if(c.CheckNewVersion(out path) && MessageWindow.ShowLocalized(null,  "Confirm_", "DownloadNewVersion", "Evnotia_Title", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						address = new Uri(path);
						value = true;
					}
				}
			}
			catch{}
			return value;
		}
		public bool Download(string fileName)
		{
			bool value = false;
			// The target name is kept in a field because the worker thread receives only the
			// callback.
			this.fileName = fileName;
			using (ProgressDialog pd = new ProgressDialog())
			{
				IProgressCallback cb = pd.StartProgress();
				ThreadPool.QueueUserWorkItem(new WaitCallback(DoDownload), cb);
				value = pd.ShowDialog() == DialogResult.OK;
			}
			return value;
		}
		public void Install()
		{
			// GetTempFileName creates an empty file at the base name; appending ".exe" gives a
			// different path, which the CreateNew open in DoDownload requires.
			string fileName = Path.GetTempFileName() + ".exe";
			if(this.Download(fileName))
			{
				FileInfo fi = new FileInfo(fileName);
				// An empty or missing file is never started.
				if(fi.Exists && fi.Length > 0L)
				{
					Process.Start(fi.FullName);
				}
			}
		}
		public Uri Address
		{
			get{return address;}
		}
		void DoDownload(object status)
		{
			bool failure = false;
			IProgressCallback callback = status as IProgressCallback;
			using(WebClient client = new WebClient())
			{
				Stream stream = null, localStream = null;
				try
				{
					client.Headers.Add("user-agent", @"Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
					localStream = client.OpenRead(address);
					string text = Resources.GetString("Title_","DownloadingFile", Path.GetFileName(address.ToString()), address.Host);
					// A missing Content-Length header makes Parse throw, which goes to the catch
					// and is reported as a connection failure.
					long fileSize = long.Parse(client.ResponseHeaders.Get("Content-Length"));
					long totalBytesRead = 0;
					int bytesToRead = 5000;
					byte[] buffer = null;
					// CreateNew throws if the file already exists, and that case is also handled
					// by the catch.
					stream = new FileStream(fileName, FileMode.CreateNew);
					callback.Begin(0, fileSize);
					callback.SetText(text);
					while(totalBytesRead < fileSize)
					{
						buffer = new byte[bytesToRead];
						int bytesRead = localStream.Read(buffer, 0, bytesToRead);
						// A stream that ends before Content-Length bytes have arrived counts as a
						// failure.
						if(bytesRead <= 0)
						{
							failure = true;
							break;
						}
						// The chunk size adapts to the reads. Starting at 5000, a full read raises
						// it to 5500, and a later 3000-byte read lowers it back to 5000. Reads of
						// 500 bytes or fewer leave it unchanged.
						if(bytesRead > 500 && bytesRead < bytesToRead)
						{
							bytesToRead -= 500;
						}
						else if(bytesRead == bytesToRead)
						{
							bytesToRead += 500;
						}
						stream.Write(buffer, 0, bytesRead);
						totalBytesRead += bytesRead;
						// An abort is checked only after each chunk has been written.
						if(!callback.IsAborting)
						{
							callback.StepTo(totalBytesRead);
						}
						else
						{
							failure = true;
							break;
						}
					}
				}
				catch
				{
					MessageWindow.ShowLocalized(null, "Error_", "ConnectionFailed", "Evnotia_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
					failure = true;
				}
				finally
				{
					if(stream != null) {stream.Close();}
					if(localStream != null) {localStream.Close();}
				}
			}
			// On any failure, including an abort, the partial file is removed, and errors during
			// deletion are ignored.
			if(failure)
			{
				try
				{
					if(File.Exists(fileName))
					{
						File.Delete(fileName);
					}
				}
				catch{}
			}
			// End runs after both success and failure, so the progress side is always told the
			// download finished.
			callback.End();
		}
		public IResourceService Resources
		{
			get
			{
				return ServiceContainer.Get<IResourceService>();
			}
		}
	}
}
