using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.Tsp;

namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Every time-stamping server should support HTTP. 
    /// TCP is being assumed to be supported also. However some servers do not implement the protocol
    /// </summary>
    public static class TimestampQuery
    {
        #region Overloads

        /// <summary>
        /// Requests a timestamp without a policy.
        /// </summary>
        /// <param name="url">Timestamp server url</param>
        /// <param name="digestValue">DigestValue</param>
        /// <param name="username">User name for the HTTP request</param>
        /// <param name="password">Password for the HTTP request</param>
        /// <returns></returns>
        public static TimeStampToken GetTimestamp(string url, byte[] digestValue, string username, string password)
        {
            // No policy, so the server applies its default.
            return GetTimestamp(url, digestValue, null, username, password);
        }

        /// <summary>
        /// Requests a timestamp without a policy or credentials.
        /// </summary>
        /// <param name="url">Timestamp server url</param>
        /// <param name="digestValue">DigestValue</param>
        /// <returns></returns>
        public static TimeStampToken GetTimestamp(string url, byte[] digestValue)
        {
            return GetTimestamp(url, digestValue, null);
        }
        #endregion

        /// <summary>
        /// Sends empty credentials rather than null.
        /// </summary>
        public static TimeStampToken GetTimestamp(string url, byte[] digestValue, DerObjectIdentifier policyOid)
        {
			return GetTimestamp(url, digestValue, policyOid, "", "");
        }

        public static TimeStampToken GetTimestamp(string url, byte[] digestValue, DerObjectIdentifier policyOid, string username, string password)
        {
            #region Argument Check
            if (url == null)
                    throw new ArgumentNullException("url");
            if (digestValue == null)
                    throw new ArgumentNullException("digestValue");
            #endregion

            // The hash algorithm is chosen from the digest length alone, so the digest must have a
            // length TspUtil maps to an algorithm. The authority's certificate is asked for.
            TimeStampReq timestamp = new TimeStampReq(new MessageImprint(new AlgorithmIdentifier(new DerObjectIdentifier(TspUtil.GetDigestAlgNameFromSize(digestValue.Length)), DerNull.Instance), digestValue), policyOid, null, DerBoolean.True, null);

            // At least two formats are supported. HTTP and TCP
            // TCP is the original TSP defined protocol. Even though there is a lack of support
            Asn1Object resp;
            // Any scheme starting with "http", including https, goes over HTTP. Every other url is
            // treated as "host:port" for raw TCP.
            if (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                WebQuery TSQ_HTTP =
                     new WebQuery
                         {
                             Url = url,
                             RequestContentType = TspUtil.HttpRequestContentType,
                             ExpectedResponseTypes = TspUtil.HttpResponseContentType,
                             Username = username,
                             Password = password
                         };

                resp = TSQ_HTTP.PerformQuery(timestamp);
            }
            else
            {
                TcpQuery TSQ_TCP = new TcpQuery { Url = url };
                resp = TSQ_TCP.PerformQuery(timestamp);
            }

            // Try to parse the response
            TimeStampResponse tsr = TimeStampResponse.GetInstance(resp);

            // Test if the response is valid
            int status = tsr.Status;
            // Only statuses 0 (granted) and 1 (granted with modifications) yield a token. Any other
            // status raises TimestampException carrying the server's status text and failure bits.
            if (status == 0 || status == 1)
            {
                return tsr.TimeStampToken;
            }
            string failReason = tsr.GetStatusString();
            throw new TimestampException(string.Format(LocalizedStrings.TimestampServerError, failReason, tsr.GetFailInfo().IntValue));
        }
    }
}
