// Stands in for the version service that JALLELIX.ESign.WinControls' VersionServiceClient calls
// over SOAP 1.1 on the licence service's URL (esign@licenseServiceUrl): CheckNewVersion and GetVersionUrl in the
// namespace http://updates.example/eimza/, and the download of the new version.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace LocalServices
{
	/// <summary>
	/// Answers from the newest version it is given (<see cref="Version"/>; none: no newer version)
	/// and serves <see cref="UpdateFile"/> as that version's download. Other SOAP actions on the
	/// same path go to the licence service.
	/// </summary>
	public class VersionService
	{
		public const string Namespace = "http://updates.example/eimza/";
		public const string DownloadPath = "/updates";

		private readonly string baseUrl;

		public VersionService(string baseUrl)
		{
			this.baseUrl = baseUrl;
		}

		/// <summary>The newest version offered, to any platform and application.</summary>
		public Version Version { get; set; }

		/// <summary>The file served as the newest version's download.</summary>
		public string UpdateFile { get; set; }

		/// <summary>Handles the service's path: version actions here, the rest as the licence service.</summary>
		public void Handle(HttpListenerContext context)
		{
			string action = (context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
			if (action != Namespace + "CheckNewVersion" && action != Namespace + "GetVersionUrl")
			{
				LicenseService.Handle(context);
				return;
			}

			XmlDocument request = new XmlDocument();
			request.LoadXml(Encoding.UTF8.GetString(Services.ReadBody(context)));
			XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
			ns.AddNamespace("u", Namespace);
			string method = action.Substring(Namespace.Length);
			XmlNode call = request.SelectSingleNode("//u:" + method, ns);
			string result;
			if (method == "CheckNewVersion")
			{
				Version current = new Version(call.SelectSingleNode("u:version", ns).InnerText);
				result = (Version != null && Version > current) ? "true" : "false";
			}
			else
				result = baseUrl.TrimEnd('/') + DownloadPath + "?name=" + Uri.EscapeDataString(Path.GetFileName(UpdateFile ?? "none"));

			string response = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ "<" + method + "Response xmlns=\"" + Namespace + "\"><" + method + "Result>" + SecurityElement.Escape(result) + "</" + method + "Result></" + method + "Response>"
				+ "</soap:Body></soap:Envelope>";
			Services.Reply(context, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(response));
		}

		/// <summary>Serves the update file; 404 when there is none.</summary>
		public void HandleDownload(HttpListenerContext context)
		{
			if (UpdateFile == null || !File.Exists(UpdateFile))
			{
				context.Response.StatusCode = 404;
				return;
			}
			Services.Reply(context, "application/octet-stream", File.ReadAllBytes(UpdateFile));
		}
	}
}
