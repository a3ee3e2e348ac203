/*
 * Sends one DER-encoded ASN.1 request to Url by HTTP POST and parses the whole reply body as one
 * ASN.1 object. The content type, the Accept value and the optional basic-auth credentials are
 * properties that must be set before PerformQuery is called. Each call builds a new request, so
 * one instance can run several queries.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities.IO;

namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Posts a DER request over HTTP and reads the DER response, as timestamp and OCSP servers
    /// expect.
    /// </summary>
    class WebQuery
    {
        private string url;
        public string Url { get { return url; } set { url = value; } }

        private string requestContentType;
        public string RequestContentType { get { return requestContentType; } set { requestContentType = value; } }

        private string expectedResponseTypes;
        /// <summary>
        /// Sent as the Accept header.
        /// </summary>
        public string ExpectedResponseTypes { get { return expectedResponseTypes; } set { expectedResponseTypes = value; } }

        private string username;
        /// <summary>
        /// With a user name, the request carries HTTP basic authentication.
        /// </summary>
        public string Username { get { return username; } set { username = value; } }

        private string password;
        public string Password { get { return password; } set { password = value; } }

        public Asn1Object PerformQuery(Asn1Encodable request)
        {
            // Encoding the request first gives the exact body length that ContentLength needs
            // below.
            byte[] requestData = request.GetEncoded();

            HttpWebRequest web = (HttpWebRequest)WebRequest.Create(url);
            web.Method = "POST";
            web.ContentType = requestContentType;
            web.Accept = expectedResponseTypes;
            if (!string.IsNullOrEmpty(username))
            {
                // Joins user and password with a colon, encodes the result as UTF-8 and then as
                // Base64. A null password adds nothing after the colon: user "a" with password
                // null sends "a:".
                web.Headers[HttpRequestHeader.Authorization] = "Basic " +
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
            }
            web.ContentLength = requestData.Length;
            using (Stream stream = web.GetRequestStream())
            {
                stream.Write(requestData, 0, requestData.Length);
            }

            // GetResponse throws a WebException for an error status, so the body is parsed only
            // for a successful reply.
            using (WebResponse response = web.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                return Asn1Object.FromByteArray(Streams.ReadAll(stream));
            }
        }
    }
}
