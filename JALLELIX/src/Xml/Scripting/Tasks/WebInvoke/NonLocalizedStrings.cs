/*
 * Holds fixed, untranslated name strings for the web invoke task's settings, plus four XML
 * namespace URIs. As with the mail class, code in this namespace resolves the unqualified class
 * name to this class first.
 */
using System.Text;

namespace JALLELIX.Xml.Scripting.Tasks.WebInvoke
{
    internal static class NonLocalizedStrings
    {
        public const string Url = "Url";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string NeglectCertificateError = "NeglectCertificateError";
        public const string Request = "Request";
        public const string ResponseNode = "ResponseNode";
        public const string ResponseInto = "ResponseInto";
        public const string Encoding = "Encoding";
        public const string InvokeType = "InvokeType";
        public const string Headers = "Headers";
        public const string Header = "Header";
        public const string HeaderKey = "Key";
        public const string EnableDecompression = "EnableDecompression";
        public const string NameSpace = "NameSpace";
        public const string ExcludeEncodig = "ExcludeEncoding";
        public const string Timeout = "Timeout";
        public const string TargetNamespace = "TargetNamespace";
        public const string ClearInto = "ClearInto";

        /// <summary>
        /// These are the namespace URIs of XML Schema instance, XML Schema, and the SOAP 1.1 and
        /// SOAP 1.2 envelopes. XML namespaces are compared as exact strings, so each value must
        /// match its standard character for character.
        /// </summary>
        public const string XsiNameSpace = "http://www.w3.org/2001/XMLSchema-instance";
        public const string XsdNameSpace = "http://www.w3.org/2001/XMLSchema";
        public const string SoapNameSpace = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string Soap12NameSpace = "http://www.w3.org/2003/05/soap-envelope";
    }
}
