// Stands in for the web site behind a sign: link (JALLELIX.ESign.WinControls' Moniker): it serves
// a SignatureRequest XML naming the files to sign, serves those files, and takes the signatures
// that WebClient uploads (multipart/form-data POST).
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace LocalServices
{
	/// <summary>
	/// The files to sign are those in <see cref="Folder"/> (FOLDER/moniker); an upload for NAME is
	/// kept as <see cref="SignedFolder"/>/NAME.cms. The link is sign://127.0.0.1:PORT/moniker/request.
	/// </summary>
	public class MonikerService
	{
		public const string RequestPath = "/moniker/request";
		public const string FilePath = "/moniker/file";
		public const string UploadPath = "/moniker/upload";

		private readonly string baseUrl;
		private readonly string folder;

		public MonikerService(string baseUrl, string folder)
		{
			this.baseUrl = baseUrl.TrimEnd('/');
			this.folder = Path.Combine(folder, "moniker");
			Directory.CreateDirectory(SignedFolder);
		}

		/// <summary>The files offered for signing.</summary>
		public string Folder
		{
			get { return folder; }
		}

		/// <summary>Where the uploaded signatures are kept.</summary>
		public string SignedFolder
		{
			get { return Path.Combine(folder, "signed"); }
		}

		/// <summary>The request's IgnoreLicense element (the client keeps its licence check anyway).</summary>
		public bool IgnoreLicense { get; set; }

		/// <summary>GET: the SignatureRequest for every file in the folder.</summary>
		public void HandleRequest(HttpListenerContext context)
		{
			StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><SignatureRequest>");
			xml.Append("<Url>").Append(baseUrl).Append(RequestPath).Append("</Url>");
			xml.Append("<IgnoreLicense>").Append(IgnoreLicense ? "true" : "false").Append("</IgnoreLicense><AllFiles>");
			foreach (string file in Directory.GetFiles(folder))
			{
				string name = Uri.EscapeDataString(Path.GetFileName(file));
				xml.Append("<File><Name>").Append(SecurityElement.Escape(Path.GetFileName(file))).Append("</Name>");
				xml.Append("<Url>").Append(SecurityElement.Escape(baseUrl + FilePath + "?name=" + name)).Append("</Url>");
				xml.Append("<UploadUrl>").Append(SecurityElement.Escape(baseUrl + UploadPath + "?name=" + name)).Append("</UploadUrl></File>");
			}
			xml.Append("</AllFiles></SignatureRequest>");
			Services.Reply(context, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(xml.ToString()));
		}

		/// <summary>GET ?name=NAME: the file to sign.</summary>
		public void HandleFile(HttpListenerContext context)
		{
			string file = Path.Combine(folder, Path.GetFileName(context.Request.QueryString["name"] ?? string.Empty));
			if (!File.Exists(file))
			{
				context.Response.StatusCode = 404;
				return;
			}
			Services.Reply(context, "application/octet-stream", File.ReadAllBytes(file));
		}

		/// <summary>POST ?name=NAME, multipart/form-data with one file: kept as NAME.cms.</summary>
		public void HandleUpload(HttpListenerContext context)
		{
			string name = Path.GetFileName(context.Request.QueryString["name"] ?? string.Empty);
			byte[] body = Services.ReadBody(context);
			string contentType = context.Request.ContentType ?? string.Empty;
			int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (name.Length == 0 || b < 0)
			{
				context.Response.StatusCode = 400;
				return;
			}
			byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + contentType.Substring(b + 9).Trim('"'));
			int start = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
			int end = IndexOf(body, boundary, start);
			if (start < 4 || end < 0)
			{
				context.Response.StatusCode = 400;
				return;
			}
			byte[] content = new byte[end - start];
			Array.Copy(body, start, content, 0, content.Length);
			File.WriteAllBytes(Path.Combine(SignedFolder, name + ".cms"), content);
			Services.Reply(context, "text/plain", Encoding.ASCII.GetBytes("OK"));
		}

		private static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
