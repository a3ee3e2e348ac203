// Stands in for the CRL distribution point named in the test certificates: the root CA's CRL,
// made by BouncyCastle's generator at each request from the CA's records.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace LocalServices
{
	public class CrlDistribution
	{
		private readonly TestPki pki;
		private int number;

		public CrlDistribution(TestPki pki)
		{
			this.pki = pki;
		}

		/// <summary>A DER CRL valid for a day from now, with a new CRL number each time.</summary>
		public byte[] Generate()
		{
			DateTime now = DateTime.UtcNow;
			X509V2CrlGenerator gen = new X509V2CrlGenerator();
			gen.SetIssuerDN(pki.Root.SubjectDN);
			gen.SetThisUpdate(now);
			gen.SetNextUpdate(now.AddDays(1));
			foreach (KeyValuePair<BigInteger, DateTime> revoked in pki.GetRevoked())
				gen.AddCrlEntry(revoked.Key, revoked.Value, CrlReason.KeyCompromise);
			gen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(pki.Root));
			gen.AddExtension(X509Extensions.CrlNumber, false, new CrlNumber(BigInteger.ValueOf(Interlocked.Increment(ref number))));
			return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pki.RootKey)).GetEncoded();
		}

		public void Handle(HttpListenerContext context)
		{
			Services.Reply(context, "application/pkix-crl", Generate());
		}
	}
}
