/*
 * Exercises timestamping and revocation checking of CMS and XML signatures against services from
 * the shared class fixture: a timestamp server reachable over HTTP and TCP, an OCSP responder
 * behind the "/ocsp" handler, and CRLs. Sign builds an attached CMS signature and puts the signer
 * certificate into the given store. Reload round-trips it through DER, so assertions read what was
 * encoded rather than the in-memory object. The fallback test removes the fixture's "/ocsp"
 * handler and restores it in finally, because every test in the class shares that fixture.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.Tsp;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Security.Cryptography.Xml.Xades;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;
using Xunit;
using XmlReference = JALLELIX.Security.Cryptography.Xml.Reference;
using XmlSignature = JALLELIX.Security.Cryptography.Xml.Signature;

namespace JALLELIX.Tests.Timestamps
{
	/// <summary>
	/// xUnit makes one fixture instance for the class and hands it to each test's constructor, so
	/// its services and handler table are shared state.
	/// </summary>
	public class TimestampRevocationTests : IClassFixture<StandIn>
	{
		private readonly StandIn standIn;

		public TimestampRevocationTests(StandIn standIn)
		{
			this.standIn = standIn;
		}

		/// <summary>
		/// Fills TrustedCertificates from standIn.Trusted() on each call; the form decides what
		/// verification demands, e.g. X_Long once CRL and OCSP values are embedded.
		/// </summary>
		private VerificationOptions Options(SignatureForm form)
		{
			VerificationOptions options = new VerificationOptions();
			options.Form = form;
			options.TrustedCertificates = standIn.Trusted();
			return options;
		}

		/// <summary>An attached CMS signature over data by the named signer, with its chain in store.</summary>
		private CMSSignature Sign(string signer, X509CertificateCollectionStore store)
		{
			ICryptoAlgorithm key;
			// Signer returns the certificate and, through the out parameter, the key passed to
			// Sign below; adding the certificate to the store lets AddSignerCertificate resolve it
			// from there.
			X509Certificate certificate = standIn.Signer(signer, out key);
			store.Add(certificate);

			CMSSignedData signedData = new CMSSignedData();
			signedData.SetDataSource(new BufferSource(Encoding.UTF8.GetBytes("data to sign")));
			CMSSignature signature = signedData.AddSignature();
			signature.SigningTime = DateTime.UtcNow;
			// SHA-256 with explicit DER NULL parameters.
			signature.DigestAlgorithm = new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256, DerNull.Instance);
			SigningOptions options = new SigningOptions();
			options.AdvancedSignature = true;
			options.IncludeOption = CertificateIncludeOption.EndEntityOnly;
			signature.AddSignerCertificate(certificate, store, options);
			signature.Sign(key, options);
			return signature;
		}

		/// <summary>Saves the signature's signed data to DER and loads it again.</summary>
		private static CMSSignature Reload(CMSSignature signature)
		{
			// Encodes the whole SignedData, not only this signer, and parses it back through
			// BouncyCastle's ContentInfo; index 0 is the one signer that Sign adds to its fresh
			// CMSSignedData.
			byte[] encoded = signature.GetSignedData().Save().GetEncoded();
			CMSSignedData loaded = new CMSSignedData();
			loaded.Load(Org.BouncyCastle.Asn1.Cms.ContentInfo.GetInstance(Asn1Object.FromByteArray(encoded)));
			return loaded[0];
		}

		/// <summary>
		/// Runs once over HTTP and once over TCP; both must give a token bound to the same SHA-256
		/// digest.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TimestampsDigestOverHttpOrTcpAndValidatesToken(bool tcp)
		{
			byte[] digest = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("document"));
			// The TCP variant takes a bare address rather than a URL.
			string url = tcp ? standIn.Services.TimestampTcpAddress : standIn.Services.TimestampUrl;

			TimeStampToken token = TimestampQuery.GetTimestamp(url, digest);

			Assert.Equal(digest, token.TimeStampInfo.Digest);
			Assert.Equal(NistObjectIdentifiers.IdSha256.Id, token.TimeStampInfo.DigestAlgorithm);
			// GenTime may lie five minutes either side of the test's clock, which allows for skew
			// between server and test.
			Assert.InRange(token.TimeStampInfo.GenTime, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
			token.Validate(Options(SignatureForm.AdvancedSignature));
		}
	
		/// <summary>
		/// Asks for both CRL and OCSP values plus a signature timestamp; after the DER round trip
		/// exactly one of each revocation value must be present and the signature must verify at
		/// form X_Long.
		/// </summary>
		[Fact]
		public void AddsSignatureTimestampAndCompleteVerificationReferences()
		{
			X509CertificateCollectionStore store = standIn.Trusted();
			CMSSignature signature = Sign("good", store);
			CompleteVerificationOptions options = new CompleteVerificationOptions();
			options.UseCRL = true;
			options.UseOCSP = true;
			options.TimestampServerUrl = standIn.Services.TimestampUrl;

			signature.AddCompleteVerificationReferences(store, options);

			CMSSignature loaded = Reload(signature);
			Assert.True(loaded.Timestamps.Exists(TimestampType.Signature));
			Assert.Single(loaded.CertificateValidationData.CrlValues);
			Assert.Single(loaded.CertificateValidationData.OcspValues);
			Assert.Equal(SignatureValidity.Valid, loaded.Verify(Options(SignatureForm.X_Long)));
			// The certificate values read back are written again whole.
			Assert.Equal(signature.CertificateValidationData.GetCertificateValues().GetCertificates().Length,
				loaded.CertificateValidationData.GetCertificateValues().GetCertificates().Length);
		}

		/// <summary>
		/// The XAdES-X-L values of an XML signature are written under their own names, so they
		/// are read back.
		/// </summary>
		[Fact]
		public void XmlSignatureKeepsItsCertificateAndRevocationValuesOnReload()
		{
			X509CertificateCollectionStore store = standIn.Trusted();
			ICryptoAlgorithm key;
			X509Certificate certificate = standIn.Signer("good", out key);
			store.Add(certificate);
			XmlDocument document = new XmlDocument();
			document.LoadXml("<data>to sign</data>");
			XmlSignature signature = new XmlSignature(document);
			signature.SigningTime = DateTime.UtcNow;
			XmlReference reference = new XmlReference(document);
			// An empty URI with the enveloped-signature transform covers the whole document except
			// the signature element.
			reference.URI = "";
			reference.Transforms.Add("http://www.w3.org/2000/09/xmldsig#enveloped-signature");
			signature.SignedInfo.References.Add(reference);
			SigningOptions signing = new SigningOptions();
			signing.AdvancedSignature = true;
			signature.AddSignerCertificate(certificate, signing);
			signature.ComputeSignature(key, signing);
			CompleteVerificationOptions options = new CompleteVerificationOptions();
			options.UseCRL = true;
			options.UseOCSP = true;
			options.TimestampServerUrl = standIn.Services.TimestampUrl;

			signature.AddCompleteVerificationReferences(store, options);

			// Round-trips through OuterXml text into a new document, so the loaded values come
			// only from what was written.
			XmlDocument saved = new XmlDocument();
			saved.LoadXml(signature.GetXml().OuterXml);
			XmlSignature loaded = new XmlSignature(saved);
			loaded.LoadXml(saved.DocumentElement);
			UnsignedSignatureProperties values = loaded.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties;
			Assert.Equal(1, values.RevocationValues.CRLValues.Count);
			Assert.Equal(1, values.RevocationValues.OCSPValues.Count);
			Assert.Equal(2, values.CertificateValues.EncapsulatedX509Certificates.Count);
			// The CRL reference names the CRL by its cRLNumber.
			X509Crl crl = new X509Crl(values.RevocationValues.CRLValues[0].Bytes);
			// The extension value is an OCTET STRING wrapping a DER INTEGER; GetOctets unwraps it,
			// FromByteArray parses the integer, and its value must equal the Number in the first
			// CRLRef.
			Assert.Equal(DerInteger.GetInstance(Asn1Object.FromByteArray(crl.GetExtensionValue(X509Extensions.CrlNumber).GetOctets())).Value.IntValue,
				values.CompleteRevocationRefs.CRLRefs[0].CRLIdentifier.Number);
		}

		/// <summary>A TCP timestamp server that closes without answering ends the query.</summary>
		[Fact]
		public void TimestampOverTcpFailsWhenTheServerClosesWithoutAnswer()
		{
			// Port 0 lets the system pick a free loopback port, read back from LocalEndpoint to
			// build the query address.
			System.Net.Sockets.TcpListener server = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			server.Start();
			try
			{
				// Accepts one connection, reads up to 4096 bytes of the request and closes without
				// writing any answer.
				System.Threading.Tasks.Task.Run(() =>
				{
					using (System.Net.Sockets.TcpClient client = server.AcceptTcpClient())
						client.GetStream().Read(new byte[4096], 0, 4096);
				});
				byte[] digest = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("document"));
				// The query runs on its own task, so a hang shows up as Wait returning false after
				// 30 seconds instead of blocking the run; ThrowsAny accepts any exception type.
				System.Threading.Tasks.Task query = System.Threading.Tasks.Task.Run(() =>
					Assert.ThrowsAny<Exception>(() => TimestampQuery.GetTimestamp("127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port, digest)));
				Assert.True(query.Wait(TimeSpan.FromSeconds(30)), "the query still waits for the closed connection");
			}
			finally
			{
				// Stopping in finally frees the port even when an assertion fails.
				server.Stop();
			}
		}

		/// <summary>
		/// A null error means Verify must return Valid; otherwise it must throw
		/// CertificateRevokedException with exactly that message, which also holds for an unknown
		/// status.
		/// </summary>
		[Theory]
		[InlineData("good", null)]
		[InlineData("revoked", "The certificate is revoked.")]
		[InlineData("unknown", "The status of the certificate is unknown.")]
		public void VerifyAsksTheResponderForTheSignersStatus(string signer, string error)
		{
			// Verification runs on the reloaded, encoded signature.
			CMSSignature signature = Reload(Sign(signer, standIn.Trusted()));

			if (error == null)
				Assert.Equal(SignatureValidity.Valid, signature.Verify(Options(SignatureForm.AdvancedSignature)));
			else
				Assert.Equal(error, Assert.Throws<CertificateRevokedException>(() => signature.Verify(Options(SignatureForm.AdvancedSignature))).Message);
		}

		[Fact]
		public void VerifyFallsBackToTheCrlWhenTheResponderFails()
		{
			CMSSignature signature = Reload(Sign("revoked", standIn.Trusted()));
			// The handler is saved and removed, so the responder no longer answers; the expected
			// revoked message then has to come from the CRL path.
			Action<HttpListenerContext> ocsp = standIn.Services.Handlers["/ocsp"];
			standIn.Services.Handlers.Remove("/ocsp");
			try
			{
				Assert.Equal("The certificate is revoked.", Assert.Throws<CertificateRevokedException>(() => signature.Verify(Options(SignatureForm.AdvancedSignature))).Message);
			}
			finally
			{
				// Restored in finally because later tests use the same fixture's responder.
				standIn.Services.Handlers["/ocsp"] = ocsp;
			}
		}
	}
}
