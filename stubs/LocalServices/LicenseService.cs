// Stands in for the licence service (ESignLicense/Service.asmx) that JALLELIX.ESign.License's
// LicenseProvider.CheckOldLicense asks for a licence issued earlier: it always refuses.
using System.Net;
using System.Text;

namespace LocalServices
{
	/// <summary>
	/// Answers the SOAP action CheckOldLicense with a SOAP fault, so no licence is ever issued
	/// here; any other action of the service gets 404.
	/// </summary>
	public static class LicenseService
	{
		public const string Path = "/ESignLicense/Service.asmx";

		private const string Fault = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault><faultcode>soap:Server</faultcode><faultstring>No licence is issued for this certificate.</faultstring></soap:Fault></soap:Body></soap:Envelope>";

		public static void Handle(HttpListenerContext context)
		{
			string action = (context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
			Services.ReadBody(context);
			if (!action.EndsWith("/CheckOldLicense"))
			{
				context.Response.StatusCode = 404;
				return;
			}
			context.Response.StatusCode = 500;
			Services.Reply(context, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Fault));
		}
	}
}
