// Stands in for the Evnotia server's timestamp authority and for the mobile operators' signing
// service: self-signed test certificates made at each start, an RFC 3161 token over a hash and a
// detached CMS signature over a hash, both by BouncyCastle.
using System;
using System.Collections;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace EvnotiaService
{
	public class Signing
	{
		public const string PolicyOid = "1.2.3.4.1";

		private readonly SecureRandom random = new SecureRandom();
		private readonly AsymmetricKeyParameter tsaKey;
		private readonly X509Certificate tsa;
		private readonly Dictionary<string, KeyValuePair<AsymmetricKeyParameter, X509Certificate>> signers = new Dictionary<string, KeyValuePair<AsymmetricKeyParameter, X509Certificate>>();
		private long serial;

		public Signing()
		{
			AsymmetricCipherKeyPair pair = NewKeyPair();
			tsaKey = pair.Private;
			X509V3CertificateGenerator gen = NewGenerator("CN=Evnotia Test TSA,O=EvnotiaService", pair.Public);
			gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
			gen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));
			tsa = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", tsaKey, random));
		}

		/// <summary>
		/// The digest algorithm of a hash, known only by its length: the client sends none.
		/// </summary>
		public static string DigestOid(byte[] hash)
		{
			switch (hash.Length)
			{
				case 20: return OiwObjectIdentifiers.IdSha1.Id;
				case 32: return NistObjectIdentifiers.IdSha256.Id;
				case 48: return NistObjectIdentifiers.IdSha384.Id;
				case 64: return NistObjectIdentifiers.IdSha512.Id;
			}
			throw new ArgumentException("A hash of " + hash.Length + " bytes is of no known algorithm.");
		}

		/// <summary>The DER TimeStampToken (a ContentInfo) over the hash.</summary>
		public byte[] Timestamp(byte[] hash)
		{
			string digestOid = DigestOid(hash);
			TimeStampTokenGenerator tokenGenerator = new TimeStampTokenGenerator(tsaKey, tsa, digestOid, PolicyOid);
			tokenGenerator.SetCertificates(Store(tsa));
			TimeStampResponseGenerator generator = new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed);
			// The token carries the TSA certificate, for the client to verify it with.
			TimeStampRequestGenerator requestGenerator = new TimeStampRequestGenerator();
			requestGenerator.SetCertReq(true);
			TimeStampRequest request = requestGenerator.Generate(digestOid, hash, BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			lock (this)
			{
				TimeStampResponse response = generator.Generate(request, BigInteger.ValueOf(++serial), DateTime.UtcNow);
				return response.TimeStampToken.GetEncoded();
			}
		}

		/// <summary>
		/// A detached CMS SignedData whose messageDigest is the hash, signed with the test
		/// certificate of the mobile number's owner (CN = name, serialNumber = national ID).
		/// </summary>
		public byte[] Sign(string mobileNumber, string nationalId, string name, byte[] hash)
		{
			KeyValuePair<AsymmetricKeyParameter, X509Certificate> signer;
			lock (signers)
			{
				if (!signers.TryGetValue(mobileNumber, out signer))
				{
					AsymmetricCipherKeyPair pair = NewKeyPair();
					X509V3CertificateGenerator gen = NewGenerator(new X509Name(new ArrayList { X509Name.CN, X509Name.SerialNumber }, new ArrayList { name, nationalId }), pair.Public);
					gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.NonRepudiation));
					signer = new KeyValuePair<AsymmetricKeyParameter, X509Certificate>(pair.Private,
						gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random)));
					signers[mobileNumber] = signer;
				}
			}

			// A messageDigest given in the signed attributes is kept by the generator, so the
			// signature covers the client's hash, not the empty content.
			Hashtable attributes = new Hashtable();
			attributes[CmsAttributes.MessageDigest] = new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(hash)));
			CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
			generator.AddSigner(signer.Key, signer.Value, DigestOid(hash), new Org.BouncyCastle.Asn1.Cms.AttributeTable(attributes), null);
			generator.AddCertificates(Store(signer.Value));
			return generator.Generate(new CmsProcessableByteArray(new byte[0]), false).GetEncoded();
		}

		private static IX509Store Store(X509Certificate certificate)
		{
			return X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { certificate }));
		}

		private AsymmetricCipherKeyPair NewKeyPair()
		{
			RsaKeyPairGenerator kpg = new RsaKeyPairGenerator();
			kpg.Init(new KeyGenerationParameters(random, 2048));
			return kpg.GenerateKeyPair();
		}

		private X509V3CertificateGenerator NewGenerator(string subject, AsymmetricKeyParameter publicKey)
		{
			return NewGenerator(new X509Name(subject), publicKey);
		}

		private X509V3CertificateGenerator NewGenerator(X509Name subject, AsymmetricKeyParameter publicKey)
		{
			X509V3CertificateGenerator gen = new X509V3CertificateGenerator();
			gen.SetSerialNumber(new BigInteger(63, random).Add(BigInteger.One));
			gen.SetIssuerDN(subject);
			gen.SetSubjectDN(subject);
			gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
			gen.SetPublicKey(publicKey);
			return gen;
		}
	}
}
