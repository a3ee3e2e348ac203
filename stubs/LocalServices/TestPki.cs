// Stands in for the certification authorities behind the outside servers: a root CA, a
// timestamping certificate and signer certificates, made afresh at each start.
using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace LocalServices
{
	/// <summary>
	/// The root CA issues every other certificate. Signers and the TSA name this server's OCSP
	/// URL (AIA) and CRL (CDP). The "revoked" signer is revoked an hour before start; the
	/// "unknown" signer is issued but not entered in the CA's records, so OCSP answers unknown.
	/// </summary>
	public class TestPki
	{
		public const string CrlPath = "/crl/root.crl";
		public const string PfxPassword = "test";
		public static readonly string[] SignerNames = { "good", "revoked", "unknown" };

		private readonly SecureRandom random = new SecureRandom();
		private readonly string baseUrl;
		private readonly DateTime start = DateTime.UtcNow;

		/// <summary>Serial number to revocation time (null while good) of the certificates the CA knows.</summary>
		private readonly Dictionary<BigInteger, DateTime?> records = new Dictionary<BigInteger, DateTime?>();
		private readonly Dictionary<string, X509Certificate> signers = new Dictionary<string, X509Certificate>();
		private readonly Dictionary<string, AsymmetricKeyParameter> signerKeys = new Dictionary<string, AsymmetricKeyParameter>();

		public TestPki(string baseUrl)
		{
			this.baseUrl = baseUrl;

			// Every key and certificate lives only in memory, so the root.cer and PFX files that
			// WriteFiles puts in the folder match only the current run; a client that kept files
			// from an earlier run will not chain to this root.
			AsymmetricCipherKeyPair rootPair = NewKeyPair();
			RootKey = rootPair.Private;
			X509Name rootName = new X509Name("CN=LocalServices Test Root CA,O=LocalServices");
			X509V3CertificateGenerator gen = NewGenerator(rootName, rootName, rootPair.Public);
			gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
			gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign));
			Root = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", RootKey, random));

			AsymmetricCipherKeyPair tsaPair = NewKeyPair();
			TsaKey = tsaPair.Private;
			gen = NewIssued("CN=LocalServices Test TSA,O=LocalServices", tsaPair.Public);
			gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
			gen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));
			Tsa = Issue(gen, true);

			foreach (string name in SignerNames)
			{
				AsymmetricCipherKeyPair pair = NewKeyPair();
				gen = NewIssued("CN=LocalServices Test Signer " + name + ",O=LocalServices", pair.Public);
				gen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
				signers[name] = Issue(gen, name != "unknown");
				signerKeys[name] = pair.Private;
			}
			records[signers["revoked"].SerialNumber] = start.AddHours(-1);
		}

		public X509Certificate Root { get; private set; }
		public AsymmetricKeyParameter RootKey { get; private set; }
		public X509Certificate Tsa { get; private set; }
		public AsymmetricKeyParameter TsaKey { get; private set; }

		public string OcspUrl
		{
			get { return baseUrl + "ocsp"; }
		}

		public string CrlUrl
		{
			get { return baseUrl + CrlPath.Substring(1); }
		}

		public X509Certificate GetSigner(string name)
		{
			return signers[name];
		}

		/// <summary>
		/// Whether the CA issued the serial number, and if so its revocation time (null while
		/// good).
		/// </summary>
		public bool TryGetStatus(BigInteger serial, out DateTime? revoked)
		{
			lock (records)
				return records.TryGetValue(serial, out revoked);
		}

		/// <summary>The revoked serial numbers with their revocation times.</summary>
		public IList<KeyValuePair<BigInteger, DateTime>> GetRevoked()
		{
			List<KeyValuePair<BigInteger, DateTime>> list = new List<KeyValuePair<BigInteger, DateTime>>();
			lock (records)
				foreach (KeyValuePair<BigInteger, DateTime?> record in records)
					if (record.Value.HasValue)
						list.Add(new KeyValuePair<BigInteger, DateTime>(record.Key, record.Value.Value));
			return list;
		}

		/// <summary>
		/// Writes root.cer (DER) and, per signer, signer-NAME.pfx (password <see cref="PfxPassword"/>).
		/// </summary>
		public void WriteFiles(string folder)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, "root.cer"), Root.GetEncoded());
			foreach (string name in SignerNames)
			{
				Pkcs12Store store = new Pkcs12StoreBuilder().Build();
				store.SetKeyEntry("signer-" + name, new AsymmetricKeyEntry(signerKeys[name]),
					new X509CertificateEntry[] { new X509CertificateEntry(signers[name]), new X509CertificateEntry(Root) });
				using (FileStream fs = File.Create(Path.Combine(folder, "signer-" + name + ".pfx")))
					store.Save(fs, PfxPassword.ToCharArray(), random);
			}
		}

		private AsymmetricCipherKeyPair NewKeyPair()
		{
			RsaKeyPairGenerator kpg = new RsaKeyPairGenerator();
			kpg.Init(new KeyGenerationParameters(random, 2048));
			return kpg.GenerateKeyPair();
		}

		private X509V3CertificateGenerator NewGenerator(X509Name issuer, X509Name subject, AsymmetricKeyParameter publicKey)
		{
			X509V3CertificateGenerator gen = new X509V3CertificateGenerator();
			// A random 63-bit number plus one gives a serial that is always positive and never
			// zero, drawn anew for each certificate.
			gen.SetSerialNumber(new BigInteger(63, random).Add(BigInteger.One));
			gen.SetIssuerDN(issuer);
			gen.SetSubjectDN(subject);
			gen.SetNotBefore(start.AddDays(-1));
			gen.SetNotAfter(start.AddYears(1));
			gen.SetPublicKey(publicKey);
			gen.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(publicKey));
			return gen;
		}

		private X509V3CertificateGenerator NewIssued(string subject, AsymmetricKeyParameter publicKey)
		{
			X509V3CertificateGenerator gen = NewGenerator(Root.SubjectDN, new X509Name(subject), publicKey);
			gen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(Root));
			gen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));
			gen.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(
				new AccessDescription(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, OcspUrl))));
			gen.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new DistributionPoint[] {
				new DistributionPoint(new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, CrlUrl))), null, null) }));
			return gen;
		}

		private X509Certificate Issue(X509V3CertificateGenerator gen, bool record)
		{
			X509Certificate cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", RootKey, random));
			if (record)
				records[cert.SerialNumber] = null;
			return cert;
		}
	}
}
