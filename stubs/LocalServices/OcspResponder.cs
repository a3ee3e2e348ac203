// Stands in for the OCSP responder named in the test certificates' AIA: RFC 6960 over HTTP
// POST, answered by BouncyCastle's generators from the CA's records.
using System;
using System.Collections;
using System.Net;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;

namespace LocalServices
{
	/// <summary>
	/// The root CA answers for itself: good for the serials it issued, revoked for the revoked
	/// one, unknown for anything else (another issuer, or a serial not in its records). A nonce
	/// in the request is returned.
	/// </summary>
	public class OcspResponder
	{
		private readonly TestPki pki;

		public OcspResponder(TestPki pki)
		{
			this.pki = pki;
		}

		public byte[] Respond(byte[] request)
		{
			OcspReq req;
			try
			{
				req = new OcspReq(request);
			}
			catch (Exception)
			{
				return new OCSPRespGenerator().Generate(OCSPRespGenerator.MalformedRequest, null).GetEncoded();
			}

			BasicOcspRespGenerator generator = new BasicOcspRespGenerator(pki.Root.GetPublicKey());
			foreach (Req one in req.GetRequestList())
			{
				CertificateID id = one.GetCertID();
				DateTime? revoked;
				CertificateStatus status = new UnknownStatus();
				if (id.MatchesIssuer(pki.Root) && pki.TryGetStatus(id.SerialNumber, out revoked))
					status = revoked.HasValue ? new RevokedStatus(revoked.Value, CrlReason.KeyCompromise) : CertificateStatus.Good;
				generator.AddResponse(id, status);
			}
			if (req.RequestExtensions != null)
			{
				X509Extension nonce = req.RequestExtensions.GetExtension(OcspObjectIdentifiers.PkixOcspNonce);
				if (nonce != null)
					generator.SetResponseExtensions(new X509Extensions(
						new Hashtable { { OcspObjectIdentifiers.PkixOcspNonce, nonce } }));
			}
			BasicOcspResp basic = generator.Generate("SHA256WITHRSA", pki.RootKey, null, DateTime.UtcNow);
			return new OCSPRespGenerator().Generate(OCSPRespGenerator.Successful, basic).GetEncoded();
		}

		public void Handle(HttpListenerContext context)
		{
			if (context.Request.HttpMethod != "POST")
			{
				context.Response.StatusCode = 405;
				return;
			}
			Services.Reply(context, "application/ocsp-response", Respond(Services.ReadBody(context)));
		}
	}
}
