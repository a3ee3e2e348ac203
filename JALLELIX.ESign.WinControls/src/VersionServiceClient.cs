/*
 * Calls a SOAP web service over HTTP to ask whether a newer version exists for a given platform,
 * application and version, and to get where that version can be fetched. Both methods go through
 * the inherited Invoke, which sends a document-literal wrapped request and returns the response
 * values as an object array.
 */
namespace JALLELIX.ESign.WinControls {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="VersionServiceClientSoap")]
    internal class VersionServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://updates.example/eimza/CheckNewVersion", RequestNamespace="http://updates.example/eimza/", ResponseNamespace="http://updates.example/eimza/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckNewVersion(string platform, string application, string version) {
            // Invoke uses the method name to find this method's SOAP attributes, and the array
            // order must match the parameter order.
            object[] results = this.Invoke("CheckNewVersion", new object[] {
                        platform,
                        application,
                        version});
            // The first element holds the service's return value; the cast throws if it is not a
            // boolean.
            return ((bool)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://updates.example/eimza/GetVersionUrl", RequestNamespace="http://updates.example/eimza/", ResponseNamespace="http://updates.example/eimza/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetVersionUrl(string platform, string application) {
            object[] results = this.Invoke("GetVersionUrl", new object[] {
                        platform,
                        application});
            // A null reply passes through the cast as null.
            return ((string)(results[0]));
        }
    }
}
