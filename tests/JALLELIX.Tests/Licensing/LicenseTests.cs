/*
 * Checks that the ESign licence provider refuses licences that are missing, malformed or signed
 * with the wrong key. It also checks that the old-licence service call fails against local
 * services and that an operation number is rejected. xUnit makes an instance per test, so the
 * constructor makes a fresh temporary licence folder and a throwaway self-signed certificate, and
 * Dispose deletes the folder with all it holds. The Licensable type names its licence provider by
 * type name, and its instance carries the certificate and folder the provider looks at.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using JALLELIX.ESign.License;
using LicenseProvider = JALLELIX.ESign.License.LicenseProvider;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using X509Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.Licensing
{
	public class LicenseTests : IDisposable
	{
		// Named by type name as JALLELIX.ESign.WinControls' LicensableObject names its provider.
		[LicenseProvider("JALLELIX.ESign.License.LicenseProvider, JALLELIX.ESign.License")]
		public class Licensable : ILicensableObject
		{
			public X509Certificate Certificate { get; set; }
			public string LicenseFolder { get; set; }
			public Type FeaturesEnumType { get { return typeof(LicenseFeatures); } }
			/// <summary>
			/// The single feature asked for, passed as the enum's int value.
			/// </summary>
			public int Features { get { return (int)LicenseFeatures.ExtendedSignature; } }
		}

		/// <summary>
		/// A unique name per instance keeps tests that write .lic files apart.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "licensing-" + Guid.NewGuid().ToString("N"));
		private readonly Licensable licensable;

		public LicenseTests()
		{
			Directory.CreateDirectory(folder);
			licensable = new Licensable { Certificate = CreateCertificate(), LicenseFolder = folder };
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private static X509Certificate CreateCertificate()
		{
			RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
			// 1024-bit RSA keeps key generation quick; the key serves only this certificate.
			keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
			AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ValueOf(0x1234));
			generator.SetIssuerDN(new X509Name("CN=Signer"));
			generator.SetSubjectDN(new X509Name("CN=Signer"));
			// Valid from a day before to a day after now, so it holds throughout the run.
			generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
			generator.SetPublicKey(pair.Public);
			// Self-signed with its own private key and handed over as DER bytes.
			return new X509Certificate(generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private)).GetEncoded());
		}

		// A well-formed licence for the certificate, signed over the whole document with a key of
		// our own: not the licence certificate's.
		private static byte[] CreateSelfSignedLicense()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<License><Subject>CN=Signer</Subject><SerialNumber>1234</SerialNumber><Features>7</Features></License>");
			using (RSA key = new RSACryptoServiceProvider(1024))
			{
				SignedXml signedXml = new SignedXml(document);
				signedXml.SigningKey = key;
				// An empty URI with the enveloped transform signs the whole document except the
				// signature element itself.
				Reference reference = new Reference("");
				reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
				signedXml.AddReference(reference);
				signedXml.ComputeSignature();
				// The Signature element goes inside the License element, the part the enveloped
				// transform leaves out.
				document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
			}
			return Encoding.UTF8.GetBytes(document.OuterXml);
		}

		[Fact]
		public void CertificateWithoutLicenseIsNotLicensed()
		{
			System.ComponentModel.License license;
			// The folder is still empty here, so there is no licence to find.
			Assert.False(LicenseManager.IsValid(typeof(Licensable), licensable, out license));
		}

		[Fact]
		public void LicenseThatDoesNotVerifyIsRefused()
		{
			byte[] data = CreateSelfSignedLicense();
			// Written into the licence folder too, so the LicenseManager check below also meets
			// this file.
			File.WriteAllBytes(Path.Combine(folder, "1234.lic"), data);

			LicenseBag bag;
			Assert.Throws<LicenseException>(() => LicenseProvider.ValidateLicense(folder, data, out bag));
			// Three bytes that are not XML; ThrowsAny also accepts exception types derived from
			// XmlException.
			Assert.ThrowsAny<XmlException>(() => LicenseProvider.ValidateLicense(folder, new byte[] { 1, 2, 3 }, out bag));

			System.ComponentModel.License license;
			Assert.False(LicenseManager.IsValid(typeof(Licensable), licensable, out license));
		}

		[Fact]
		public void CheckOldLicenseIsRefusedByTheService()
		{
			string pkiFolder = Path.Combine(folder, "pki");
			// A random port from 20000 to 39999, with the next one used beside it, lowers the
			// chance of a clash with another run.
			int port = new Random().Next(20000, 40000);
			using (LocalServices.Services services = new LocalServices.Services(port, port + 1, pkiFolder))
			{
				services.Start();
				Assert.ThrowsAny<System.Web.Services.Protocols.SoapException>(() =>
					LicenseProvider.CheckOldLicense(services.BaseUrl + "ESignLicense/Service.asmx", licensable));
			}
			// The refused check must leave no licence file behind.
			Assert.Empty(Directory.GetFiles(folder, "*.lic"));
		}

		[Fact]
		public void OperationNumberIsRefused()
		{
			Assert.False(Numerator.ValidateNumber(1234567890));
		}
	}
}
