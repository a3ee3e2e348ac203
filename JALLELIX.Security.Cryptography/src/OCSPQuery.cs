using System;
using System.Net;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Asks the OCSP responder named in a certificate's authority information access for the
    /// certificate's status (RFC 6960 over HTTP POST).
    /// </summary>
    public static class OCSPQuery
    {
        private const string Sha1 = "1.3.14.3.2.26";
        private const string Sha256 = "2.16.840.1.101.3.4.2.1";

        /// <summary>
        /// Returns the responder's basic response for the certificate. With sign set and the
        /// certificate's private key at hand, the request is signed with that key (RSA with
        /// SHA-256) and carries the certificate. The response must be signed by the issuer or by the responder
        /// certificate it carries.
        /// </summary>
        /// <exception cref="OCSPException">No responder is named, it cannot be reached, it
        /// answers with an error, or its answer is not signed as it should be.</exception>
        public static BasicOcspResponse GetOCSPResponse(X509Certificate certificate, X509Certificate issuer, bool sign)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            if (issuer == null)
                throw new ArgumentNullException("issuer");

            string url = GetResponderUrl(certificate);
            if (url == null)
                throw new OCSPException(LocalizedStrings.OCSPNotFound);

            IDigestAlgorithm digest = DigestFactory.CreateDigest(Sha1);
            CertID id = new CertID(new AlgorithmIdentifier(OiwObjectIdentifiers.IdSha1, DerNull.Instance),
                new DerOctetString(digest.ComputeDigest(certificate.IssuerDN.GetEncoded())),
                new DerOctetString(DigestFactory.CreateDigest(Sha1).ComputeDigest(issuer.PublicKey.PublicKeyData.GetBytes())),
                certificate.SerialNumber);

            OcspRequest request;
            if (sign && certificate.HasPrivateKey)
            {
                TbsRequest tbs = new TbsRequest(new GeneralName(certificate.SubjectDN), new DerSequence(new Request(id, null)), null);
                ICryptoAlgorithm key = certificate.GetPrivateKey(Sha256);
                byte[] signature = key.SignData(tbs.GetDerEncoded(), Sha256);
                request = new OcspRequest(tbs, new Signature(new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha256WithRsaEncryption, DerNull.Instance),
                    new DerBitString(signature), new DerSequence(certificate.GetStructure())));
            }
            else
            {
                request = new OcspRequest(new TbsRequest(null, new DerSequence(new Request(id, null)), null), null);
            }

            OcspResponse response;
            try
            {
                WebQuery query = new WebQuery
                {
                    Url = url,
                    RequestContentType = "application/ocsp-request",
                    ExpectedResponseTypes = "application/ocsp-response"
                };
                response = OcspResponse.GetInstance(query.PerformQuery(request));
            }
            catch (WebException e)
            {
                throw new OCSPException(e.Message, e);
            }

            if (response.ResponseStatus.Value.IntValue != OcspResponseStatus.Successful || response.ResponseBytes == null
                || !response.ResponseBytes.ResponseType.Equals(OcspObjectIdentifiers.PkixOcspBasic))
                throw new OCSPException(LocalizedStrings.OCSPNotFound);

            BasicOcspResponse basic = BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(response.ResponseBytes.Response.GetOctets()));

            X509Certificate responder = issuer;
            if (basic.Certs != null && basic.Certs.Count > 0)
                responder = new X509Certificate(X509CertificateStructure.GetInstance(basic.Certs[0]));
            string digestOid = X509Certificate.GetDigestOid(basic.SignatureAlgorithm.Algorithm.Id);
            if (!responder.PublicKey.GetAlgorithm().VerifyData(basic.TbsResponseData.GetDerEncoded(), digestOid, basic.Signature.GetBytes()))
                throw new OCSPException(LocalizedStrings.InvalidOCSPSignature);

            return basic;
        }

        /// <summary>
        /// The first HTTP OCSP location in the certificate's authority information access, or null.
        /// </summary>
        private static string GetResponderUrl(X509Certificate certificate)
        {
            X509Extension extension = certificate.GetExtension(X509Extensions.AuthorityInfoAccess);
            if (extension == null)
                return null;

            AuthorityInformationAccess access = AuthorityInformationAccess.GetInstance(X509Extension.ConvertValueToObject(extension));
            foreach (AccessDescription description in access.GetAccessDescriptions())
            {
                if (description.AccessMethod.Equals(AccessDescription.IdADOcsp)
                    && description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                {
                    string url = DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
                    if (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                        return url;
                }
            }
            return null;
        }
    }
}
