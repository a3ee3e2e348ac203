namespace JALLELIX.ESign.License
{
	using System.Web.Services;
	using System.Web.Services.Protocols;

	/// <summary>
	/// The SOAP client of the licence service (the service that also answers the version check).
	/// </summary>
	[WebServiceBinding(Name = "LicenseServiceClientSoap")]
	internal class LicenseServiceClient : SoapHttpClientProtocol
	{
		/// <summary>
		/// Asks for the licence file issued earlier for the encoded certificate.
		/// </summary>
		[SoapDocumentMethod("http://updates.example/eimza/CheckOldLicense", RequestNamespace = "http://updates.example/eimza/", ResponseNamespace = "http://updates.example/eimza/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
		public byte[] CheckOldLicense([System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] certificate)
		{
			object[] results = this.Invoke("CheckOldLicense", new object[] { certificate });
			return (byte[])results[0];
		}
	}
}
