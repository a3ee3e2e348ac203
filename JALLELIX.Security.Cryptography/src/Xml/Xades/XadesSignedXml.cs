namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// The namespace and URI constants the XAdES property classes name.
    /// </summary>
    internal static class XadesSignedXml
    {
        public const string XadesNamespace1_3_2 = "http://uri.etsi.org/01903/v1.3.2#";
        public const string XmlDsigNamespaceUri = "http://www.w3.org/2000/09/xmldsig#";
        public const string XmlDsigSHA1Url = "http://www.w3.org/2000/09/xmldsig#sha1";
    }
}
