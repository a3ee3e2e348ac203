namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// XML-DSig namespace and transform URIs.
    /// </summary>
    internal static class XmlDSigConstants
    {
        public const string XmlDigNamespaceUri = "http://www.w3.org/2000/09/xmldsig#";
        public const string EnvelopedSignature = "http://www.w3.org/2000/09/xmldsig#enveloped-signature";
    }
}
