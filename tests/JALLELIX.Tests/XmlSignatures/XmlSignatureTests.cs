/*
 * Tests the JALLELIX XML signature model: enveloped and detached signatures, XAdES qualifying
 * properties, signatures made by the framework's SignedXml, and XPath filter serialization.
 * MakeCertificate builds a self-signed RSA certificate with BouncyCastle, and its key callback
 * returns a CSP RSA key. Sign and SignWithFramework produce enveloped signatures over the same
 * Document, and Load parses the first ds:Signature element, so every check runs on written text.
 * Tampering replaces the amount 10 with 99 in that text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.Providers.Internal;
using JALLELIX.Security.Cryptography.Xml.Xades;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;
using XmlReference = JALLELIX.Security.Cryptography.Xml.Reference;
using XmlSignature = JALLELIX.Security.Cryptography.Xml.Signature;
using XPath = JALLELIX.Security.Cryptography.Xml.XPath;

namespace JALLELIX.Tests.XmlSignatures
{
	public class XmlSignatureTests
	{
		/// <summary>
		/// The root declares namespaces, which are in scope at an enveloped signature.
		/// </summary>
		private const string Document = "<inv:invoice xmlns:inv=\"urn:invoice\" xmlns:x=\"urn:x\"><inv:amount>10</inv:amount></inv:invoice>";

		/// <summary>
		/// A self-signed RSA certificate whose private key is an RSA CSP key made here.
		/// </summary>
		private static Certificate MakeCertificate()
		{
			// A fresh 1024-bit RSA key pair per call, so each test signs with its own key.
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
			AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
			X509Name name = new X509Name("CN=XML signer,O=JALLELIX test");
			X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
			// Serial 4711 is the value XadesBesCarriesSigningTimeAndSigningCertificate reads back.
			certificateGenerator.SetSerialNumber(BigInteger.ValueOf(4711));
			certificateGenerator.SetIssuerDN(name);
			certificateGenerator.SetSubjectDN(name);
			certificateGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificateGenerator.SetNotAfter(DateTime.UtcNow.AddDays(1));
			certificateGenerator.SetPublicKey(pair.Public);
			// Self-signed: issuer and subject are the same name, and the private key signs with
			// SHA256WITHRSA.
			byte[] encoded = certificateGenerator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded();
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			// Copies the BouncyCastle private CRT parameters into the CSP key that signing uses.
			rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private));
			// The second argument is null; the callback ignores the digest OID it gets and wraps
			// the same CSP key every time.
			return new Certificate(X509CertificateStructure.GetInstance(encoded), null,
				delegate(string digestOid) { return new RSAAlgorithmWrapper(rsa); });
		}

		/// <summary>
		/// Signs the document with an enveloped reference and returns the signed XML.
		/// </summary>
		private static string Sign(Certificate certificate, bool advanced, DateTime? signingTime)
		{
			XmlDocument document = new XmlDocument();
			// Whitespace is preserved both here and in Load, so the reloaded text matches what was
			// digested.
			document.PreserveWhitespace = true;
			document.LoadXml(Document);
			XmlSignature signature = new XmlSignature(document);
			if (signingTime != null)
			{
				signature.SigningTime = signingTime;
			}
			XmlReference reference = new XmlReference(document);
			reference.URI = "";
			reference.Transforms.Add("http://www.w3.org/2000/09/xmldsig#enveloped-signature");
			signature.SignedInfo.References.Add(reference);
			SigningOptions options = new SigningOptions();
			options.AdvancedSignature = advanced;
			signature.ComputeSignature(certificate, options);
			// The signature is appended to the root only after it is computed; the enveloped
			// transform leaves it out when the reference is digested again.
			document.DocumentElement.AppendChild(signature.GetXml());
			return document.OuterXml;
		}

		private static XmlSignature Load(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.LoadXml(xml);
			XmlSignature signature = new XmlSignature(document);
			// Looks up by local name in the xmldsig namespace and takes the first match.
			signature.LoadXml((XmlElement)document.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0]);
			return signature;
		}

		/// <summary>
		/// Signs the document with the framework's SignedXml, enveloped, and returns the signed XML.
		/// </summary>
		private static string SignWithFramework(Action<SignedXml> sign)
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.LoadXml(Document);
			SignedXml signedXml = new SignedXml(document);
			// An empty URI references the whole document, and the enveloped transform leaves out
			// the appended signature.
			System.Security.Cryptography.Xml.Reference reference = new System.Security.Cryptography.Xml.Reference("");
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			signedXml.AddReference(reference);
			sign(signedXml);
			document.DocumentElement.AppendChild(signedXml.GetXml());
			return document.OuterXml;
		}

		[Fact]
		public void EnvelopedSignatureVerifiesByItsKeyInfoCertificate()
		{
			string xml = Sign(MakeCertificate(), false, null);

			XmlSignature signature = Load(xml);
			Assert.True(signature.CheckSignature(true));
			// A second check tries the keys from the first again.
			Assert.True(signature.CheckSignature(false));
		}

		/// <summary>
		/// An EC certificate's key verifies a hash as it is given, as CMS verification hands it one.
		/// </summary>
		[Fact]
		public void EcKeyVerifiesAGivenHash()
		{
			ECKeyPairGenerator generator = new ECKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 256));
			AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
			X509Name name = new X509Name("CN=EC signer");
			X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
			certificateGenerator.SetSerialNumber(BigInteger.One);
			certificateGenerator.SetIssuerDN(name);
			certificateGenerator.SetSubjectDN(name);
			certificateGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificateGenerator.SetNotAfter(DateTime.UtcNow.AddDays(1));
			certificateGenerator.SetPublicKey(pair.Public);
			// This certificate is built from the encoding alone, with no key callback, so only its
			// public key is used.
			Certificate certificate = new Certificate(X509CertificateStructure.GetInstance(
				certificateGenerator.Generate(new Asn1SignatureFactory("SHA256WITHECDSA", pair.Private)).GetEncoded()));
			byte[] data = Encoding.UTF8.GetBytes("EC signed content");
			ISigner signer = SignerUtilities.GetSigner("SHA256WITHECDSA");
			signer.Init(true, pair.Private);
			signer.BlockUpdate(data, 0, data.Length);
			byte[] signature = signer.GenerateSignature();

			ICryptoAlgorithm key = certificate.PublicKey.GetAlgorithm();
			// Verify takes the precomputed SHA-256 hash and VerifyData the raw data; both get the
			// same digest OID and must accept the same signature.
			Assert.True(key.Verify(SHA256.Create().ComputeHash(data), "2.16.840.1.101.3.4.2.1", signature));
			Assert.True(key.VerifyData(data, "2.16.840.1.101.3.4.2.1", signature));
		}

		[Fact]
		public void TamperedDocumentFailsVerification()
		{
			string xml = Sign(MakeCertificate(), false, null);

			string tampered = xml.Replace("<inv:amount>10</inv:amount>", "<inv:amount>99</inv:amount>");

			// Confirms the replacement matched, so the failed check below comes from changed
			// content.
			Assert.NotEqual(xml, tampered);
			Assert.False(Load(tampered).CheckSignature(false));
		}

		/// <summary>
		/// JALLELIX.ESign's Signature finds the XAdES signer in its store and reports the status through
		/// this model: valid, then invalid once the document changes.
		/// </summary>
		[Fact]
		public void ESignSignatureReportsTheStatusOfAnXmlSignature()
		{
			Certificate certificate = MakeCertificate();
			string xml = Sign(certificate, true, DateTime.UtcNow);
			JALLELIX.ESign.SignedData signedData = new JALLELIX.ESign.SignedData();
			// The encoded certificate goes into the ESign store, where Signature looks for the
			// XAdES signer.
			signedData.Store.Add(certificate.GetEncoded());

			JALLELIX.ESign.Signature valid = new JALLELIX.ESign.Signature(signedData, JALLELIX.ESign.SignatureType.None, Load(xml));
			JALLELIX.ESign.Signature changed = new JALLELIX.ESign.Signature(signedData, JALLELIX.ESign.SignatureType.None,
				Load(xml.Replace("<inv:amount>10</inv:amount>", "<inv:amount>99</inv:amount>")));

			Assert.Equal(JALLELIX.ESign.StatusType.Valid, valid.Status.Type);
			Assert.NotEqual(JALLELIX.ESign.StatusType.Valid, changed.Status.Type);
		}

		[Fact]
		public void XadesBesCarriesSigningTimeAndSigningCertificate()
		{
			Certificate certificate = MakeCertificate();
			// A fixed UTC value, so the equality below checks both the instant and that it
			// round-trips.
			DateTime signingTime = new DateTime(2026, 12, 14, 7, 0, 0, DateTimeKind.Utc);

			XmlSignature signature = Load(Sign(certificate, true, signingTime));

			Assert.True(signature.CheckSignature(true));
			Assert.Equal(signingTime, signature.SigningTime);
			CertIDList signingCertificate = signature.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate;
			// Exactly one CertID is expected, for the signing certificate.
			Assert.Equal(1, signingCertificate.Count);
			CertID certId = signingCertificate[0];
			Assert.Equal(certificate.IssuerDN.ToString(), certId.IssuerSerial.X509IssuerName.Name);
			// The serial written is the decimal text of 4711 from MakeCertificate.
			Assert.Equal("4711", certId.IssuerSerial.X509SerialNumber.SerialNumber);
			// The digest is recomputed with the CertID's own digest method, so the check holds for
			// whichever algorithm was written.
			Assert.Equal(certificate.GetDigest(certId.CertDigest.DigestMethod.Algorithm), certId.CertDigest.DigestValue.Bytes);
		}

		[Fact]
		public void FrameworkHmacSha256SignatureVerifiesWithTheSharedKey()
		{
			byte[] key = Encoding.UTF8.GetBytes("a shared secret key");
			// The same key bytes sign through HMACSHA256 and are passed to CheckSignature.
			string xml = SignWithFramework(delegate(SignedXml signedXml) { signedXml.ComputeSignature(new HMACSHA256(key)); });

			Assert.True(Load(xml).CheckSignature(key, true));
		}

		/// <summary>
		/// Writing the loaded signature back, as saving does, must not hide its DSA key. (Mono's
		/// DSACryptoServiceProvider takes the hash by name only, not by the OID verification
		/// passes, so the key is looked up here as CheckSignature does, not tried.)
		/// </summary>
		[Fact]
		public void FrameworkDsaSignatureKeepsItsKeyValueKeyAfterWriting()
		{
			DSA dsa = new DSACryptoServiceProvider(1024);
			string xml = SignWithFramework(delegate(SignedXml signedXml)
			{
				signedXml.SigningKey = dsa;
				signedXml.KeyInfo.AddClause(new DSAKeyValue(dsa));
				signedXml.ComputeSignature();
			});
			XmlSignature signature = Load(xml);

			// The returned XML is discarded; only the effect of writing on the loaded signature
			// matters here.
			signature.GetXml();

			// After writing, the next algorithm must still carry the DSAKeyValue key's OID.
			Assert.Equal("1.2.840.10040.4.1", signature.GetNextAlgorithm().Oid);
		}

		[Fact]
		public void DetachedSignatureOfAnXmlFileCoversItsContent()
		{
			// A GUID name keeps parallel runs from sharing the file.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(path, Document);
			try
			{
				XmlSignature signature = new XmlSignature(new XmlDocument());
				XmlReference reference = new XmlReference(signature.OwnerDocument);
				// Detached: the reference points at the file's absolute file URI, has no
				// transforms, and the signature lives in an otherwise empty document.
				reference.URI = new Uri(path).AbsoluteUri;
				signature.SignedInfo.References.Add(reference);
				signature.ComputeSignature(MakeCertificate(), new SigningOptions());
				string xml = signature.GetXml().OuterXml;

				Assert.True(Load(xml).CheckSignature(true));
				File.WriteAllText(path, Document.Replace("<inv:amount>10</inv:amount>", "<inv:amount>99</inv:amount>"));
				// The file is rewritten after signing, and the check that now fails shows the
				// content is read again at verification time.
				Assert.False(Load(xml).CheckSignature(false));
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// An XPath filter declares the prefixes its expression uses; writing it again keeps them.
		/// </summary>
		[Fact]
		public void XPathFilterIsWrittenBackWithItsNamespaces()
		{
			XmlDocument document = new XmlDocument();
			// The ds prefix is declared only on the XPath element itself.
			document.LoadXml("<ds:XPath xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">not(ancestor-or-self::ds:Signature)</ds:XPath>");
			XPath xpath = new XPath(document);
			xpath.LoadXml(document.DocumentElement);

			XmlElement written = xpath.GetXml();

			Assert.Equal("not(ancestor-or-self::ds:Signature)", written.InnerText);
			// The written element must declare xmlns:ds again so the prefix in the expression
			// still resolves.
			Assert.Equal("http://www.w3.org/2000/09/xmldsig#", written.GetAttribute("xmlns:ds"));
		}
	}
}
