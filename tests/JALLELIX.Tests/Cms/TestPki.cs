/*
 * Builds a small PKI once per test class: a self-signed root, three certificates it issues with
 * different validity windows, and one certificate issued by a second root that no test trusts. The
 * root also signs a CRL with no revoked entries, and a background thread serves it over a loopback
 * HttpListener. The port is chosen before any certificate is made, because its URL is written into
 * each root-issued signer's CRL distribution point. Each certificate carries a callback that
 * builds a new RSA provider from stored key parameters on request. Dispose closes the listener,
 * which ends the serving thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using JALLELIX.Security.Cryptography.Providers.Internal;

using Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.Cms
{
	/// <summary>
	/// A test CA made with BouncyCastle: a root, signers it issues (one expired), and a signer of a
	/// root nobody trusts. The root's CRL is served on 127.0.0.1, where the signers' CRL
	/// distribution point names it.
	/// </summary>
	public sealed class TestPki : IDisposable
	{
		/// <summary>
		/// One random source shared by all key generation.
		/// </summary>
		static readonly SecureRandom Random = new SecureRandom();
		/// <summary>
		/// Static and raised with Interlocked.Increment, so serials keep rising across fixtures in
		/// the same process; the first certificate issued gets 2.
		/// </summary>
		static int serial = 1;

		readonly HttpListener listener = new HttpListener();
		byte[] rootCrl;

		public Certificate Root, Signer, Signer2, Expired, UntrustedSigner;

		public TestPki()
		{
			// Picked first because crlUrl, built from it, goes into the signers' certificates
			// below.
			int port = FreePort();
			string crlUrl = "http://127.0.0.1:" + port + "/root.crl";

			AsymmetricCipherKeyPair rootKey = NewKey();
			X509Name rootName = new X509Name("CN=Cms Test Root");
			DateTime now = DateTime.UtcNow;
			// Self-signed: subject and issuer share a name and key; valid from ten days back to
			// ten days ahead, with no CRL URL.
			Root = Issue(rootName, rootKey, rootName, rootKey, now.AddDays(-10), now.AddDays(10), null);
			Signer = Issue(new X509Name("CN=Signer One"), NewKey(), rootName, rootKey, now.AddDays(-1), now.AddDays(1), crlUrl);
			Signer2 = Issue(new X509Name("CN=Signer Two"), NewKey(), rootName, rootKey, now.AddDays(-1), now.AddDays(1), crlUrl);
			// Valid from three days back to one day back, so it has already expired when the tests
			// run.
			Expired = Issue(new X509Name("CN=Expired Signer"), NewKey(), rootName, rootKey, now.AddDays(-3), now.AddDays(-1), crlUrl);

			AsymmetricCipherKeyPair otherKey = NewKey();
			X509Name otherName = new X509Name("CN=Untrusted Root");
			// The untrusted root is never made into a certificate; only its name and key sign this
			// one, and no CRL URL is added.
			UntrustedSigner = Issue(new X509Name("CN=Untrusted Signer"), NewKey(), otherName, otherKey, now.AddDays(-1), now.AddDays(1), null);

			X509V2CrlGenerator crl = new X509V2CrlGenerator();
			crl.SetIssuerDN(rootName);
			// This update lies five minutes before now, so the CRL is already in effect; next
			// update matches the signers' end, one day ahead.
			crl.SetThisUpdate(now.AddMinutes(-5));
			crl.SetNextUpdate(now.AddDays(1));
			crl.AddExtension(X509Extensions.CrlNumber, false, new CrlNumber(BigInteger.One));
			// Signed with the root's key, and kept as encoded bytes for Serve to send on every
			// request.
			rootCrl = crl.Generate(new Asn1SignatureFactory("SHA256WithRSA", rootKey.Private)).GetEncoded();

			// Same host and port as crlUrl, so the URL in the certificates reaches this listener.
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			// Background thread, so the serving loop does not keep the process alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		static AsymmetricCipherKeyPair NewKey()
		{
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			// 1024-bit RSA keys.
			generator.Init(new KeyGenerationParameters(Random, 1024));
			return generator.GenerateKeyPair();
		}

		/// <summary>
		/// Issues a certificate and gives it its private key the way the stores do: a new RSA key
		/// object on each request, since the returned algorithm clears it when disposed.
		/// </summary>
		static Certificate Issue(X509Name subject, AsymmetricCipherKeyPair key, X509Name issuer, AsymmetricCipherKeyPair issuerKey, DateTime from, DateTime to, string crlUrl)
		{
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ValueOf(Interlocked.Increment(ref serial)));
			generator.SetIssuerDN(issuer);
			generator.SetSubjectDN(subject);
			generator.SetNotBefore(from);
			generator.SetNotAfter(to);
			generator.SetPublicKey(key.Public);
			// The key identifier is derived from the subject's public key.
			generator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(key.Public));
			// The distribution point is added only when a URL is given, which is the case for the
			// root-issued signers.
			if (crlUrl != null)
				generator.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] {
					new DistributionPoint(new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, crlUrl))), null, null) }));
			// Signed with the issuer's private key; for the root this is its own key.
			X509CertificateStructure structure = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", issuerKey.Private)).CertificateStructure;

			// The private key is turned into RSA parameters once; the callback imports them into a
			// new provider on each call and ignores digestOid.
			RSAParameters parameters = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)key.Private);
			return new Certificate(structure, null, delegate(string digestOid)
			{
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				rsa.ImportParameters(parameters);
				return new RSAAlgorithmWrapper(rsa);
			});
		}

		static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port; stopping the probe frees it for
			// the HttpListener.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				try
				{
					// Blocks until a request arrives; every path is answered with the CRL bytes.
					HttpListenerContext context = listener.GetContext();
					context.Response.ContentType = "application/pkix-crl";
					context.Response.OutputStream.Write(rootCrl, 0, rootCrl.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					// Closing the listener in Dispose makes GetContext throw, and returning here
					// ends the thread.
					return;
				}
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
