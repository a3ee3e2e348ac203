/*
 * Signs a fixed content with the library's CMSSignedData and reads the signature back through
 * SignedData, checking signer details, validation status, detached content, a custom unsigned
 * attribute and certificate lookup. The constructor builds a fresh small PKI for each test
 * instance, as xUnit creates one per test. A self-signed root is written to a temporary trusted
 * folder, and a signer issued by it names a CRL at a random localhost port. A background
 * HttpListener thread answers every request there with an empty CRL signed by the root. Dispose
 * stops the listener and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using JALLELIX.ESign;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509.Store;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using JX509Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.ESignModel
{
	// A root in the trusted folder, a signer it issued whose CRL is served on 127.0.0.1, and CMS
	// signatures made with JALLELIX.Security.Cryptography's CMSSignedData.
	public class SignedDataTests : IDisposable
	{
		private static readonly byte[] Content = Encoding.ASCII.GetBytes("The content that is signed.");

		private readonly string trustedFolder = Path.Combine(Path.GetTempPath(), "esignmodel-" + Guid.NewGuid().ToString("N"));
		private readonly HttpListener crlServer = new HttpListener();
		private readonly AsymmetricCipherKeyPair signerKeys;
		private readonly JX509Certificate signer;

		public SignedDataTests()
		{
			// Next's upper bound is exclusive, so the port falls between 20000 and 39999; a port
			// already in use makes Start throw.
			int port = new System.Random().Next(20000, 40000);
			AsymmetricCipherKeyPair rootKeys = CreateKeys();
			signerKeys = CreateKeys();
			// The issuer equals the subject and the root signs with its own key; the null URL
			// leaves out the CRL extension.
			Org.BouncyCastle.X509.X509Certificate root = CreateCertificate("CN=Test Root", "CN=Test Root", rootKeys.Public, rootKeys.Private, null);
			// The SERIALNUMBER part of the subject is what the test later reads back as
			// Signer.SerialNumber.
			signer = new JX509Certificate(CreateCertificate("CN=Test Root", "CN=Signer,SERIALNUMBER=12345678901", signerKeys.Public, rootKeys.Private,
				"http://127.0.0.1:" + port + "/root.crl").GetEncoded());

			Directory.CreateDirectory(trustedFolder);
			File.WriteAllBytes(Path.Combine(trustedFolder, "root.cer"), root.GetEncoded());

			// The CRL revokes nothing and is current from yesterday until tomorrow. It is signed
			// with the root key, so it matches the root found in the trusted folder.
			X509V2CrlGenerator crl = new X509V2CrlGenerator();
			crl.SetIssuerDN(root.SubjectDN);
			crl.SetThisUpdate(DateTime.UtcNow.AddDays(-1));
			crl.SetNextUpdate(DateTime.UtcNow.AddDays(1));
			byte[] crlBytes = crl.Generate(new Asn1SignatureFactory("SHA256WithRSA", rootKeys.Private)).GetEncoded();

			crlServer.Prefixes.Add("http://127.0.0.1:" + port + "/");
			crlServer.Start();
			// IsBackground keeps the thread from holding the process open. Closing the listener
			// makes GetContext throw, which ends the loop through the empty catch.
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext context = crlServer.GetContext();
						context.Response.OutputStream.Write(crlBytes, 0, crlBytes.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			crlServer.Close();
			Directory.Delete(trustedFolder, true);
		}

		private static AsymmetricCipherKeyPair CreateKeys()
		{
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
			return generator.GenerateKeyPair();
		}

		private static Org.BouncyCastle.X509.X509Certificate CreateCertificate(string issuer, string subject, AsymmetricKeyParameter publicKey, AsymmetricKeyParameter issuerKey, string crlUrl)
		{
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			generator.SetIssuerDN(new X509Name(issuer));
			generator.SetSubjectDN(new X509Name(subject));
			// The certificate is valid from yesterday to tomorrow, so it is in force whenever the
			// test checks it on the same day.
			generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
			generator.SetPublicKey(publicKey);
			if (crlUrl != null)
			{
				// One distribution point with only a URI full name, no reasons and no CRL issuer;
				// it is added as a non-critical extension.
				DistributionPointName name = new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, crlUrl)));
				generator.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(name, null, null) }));
			}
			return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", issuerKey));
		}

		/// <summary>
		/// EndEntityOnly embeds only the signer's certificate, so the root can come only from the
		/// trusted folder. AdvancedSignature is what makes Type read AdvancedSignature.
		/// </summary>
		private byte[] Sign(bool detached, TrackAttribute track)
		{
			CMSSignedData cms = new CMSSignedData();
			cms.SetDataSource(new BufferSource(Content));
			CMSSignature signature = cms.AddSignature();
			SigningOptions options = new SigningOptions { AdvancedSignature = true, IncludeOption = CertificateIncludeOption.EndEntityOnly };
			signature.AddSignerCertificate(signer, new X509CertificateCollectionStore(), options);
			signature.Sign(new RsaKey(signerKeys.Private), options);
			if (track != null)
			{
				// The track attribute is added after Sign, among the unsigned attributes, so it
				// does not change the signed bytes.
				signature.UnsignedAttributes[TrackAttribute.OID] = track.Encode();
			}
			// Detached is set just before Save, so the content is left out of the encoding.
			cms.Content.Detached = detached;
			return cms.Save().GetDerEncoded();
		}

		private SignedData Load(byte[] cms, bool trusted)
		{
			SignedData signedData = new SignedData();
			if (trusted)
			{
				// Without this the store lacks the root, which the IssuerNotFound check below
				// relies on.
				signedData.Store.Load(trustedFolder);
			}
			signedData.LoadCms(cms, TrackAttribute.OID);
			return signedData;
		}

		[Fact]
		public void LoadsSignaturesSignersAndStatuses()
		{
			byte[] cms = Sign(false, null);

			SignedData signedData = Load(cms, true);
			Signature signature = Assert.Single(signedData);
			Assert.Equal("Signer", signature.Signer.Name);
			Assert.Equal("12345678901", signature.Signer.SerialNumber);
			Assert.Equal("Test Root", signature.Signer.IssuedBy);
			Assert.Equal(SignatureType.AdvancedSignature, signature.Type);
			Assert.Equal(StatusType.Valid, signature.Status.Type);
			Assert.Equal(Content, signedData.Content);

			// The same signature over changed content: the message digest does not match.
			int at = IndexOf(cms, Content);
			cms[at] ^= 1;
			Assert.Equal(StatusType.ValidationFailed, Assert.Single(Load(cms, true)).Status.Type);
			cms[at] ^= 1;

			// The root is not trusted.
			Assert.Equal(StatusType.IssuerNotFound, Assert.Single(Load(cms, false)).Status.Type);

			// The raw content is not a CMS structure, so loading it throws CMSException.
			Assert.Throws<CMSException>(() => Load(Content, true));
		}

		[Fact]
		public void DetachedContentIsAskedThroughContentLoad()
		{
			SignedData signedData = new SignedData();
			signedData.Store.Load(trustedFolder);
			int asked = 0;
			// Because the detached CMS lacks the content, SignedData raises ContentLoad, and the
			// handler supplies the bytes the signature was made over.
			signedData.ContentLoad += delegate(object sender, ContentLoadEventArgs args)
			{
				asked++;
				args.Data = Content;
			};
			signedData.LoadCms(Sign(true, null), TrackAttribute.OID);

			// The event is raised exactly once for the single signature.
			Assert.Equal(1, asked);
			Assert.Equal(Content, signedData.Content);
			Assert.Equal(StatusType.Valid, Assert.Single(signedData).Status.Type);
		}

		[Fact]
		public void TrackAttributeEncodesAndDecodesItsNumberAndNote()
		{
			Guid number = Guid.NewGuid();
			SignedData signedData = Load(Sign(false, new TrackAttribute(number, "Contract 7")), true);

			// The attribute is looked up under the same OID passed to LoadCms, and Decode restores
			// the Guid and the note.
			TrackAttribute track = TrackAttribute.Decode(Assert.Single(signedData).Attributes[TrackAttribute.OID]);
			Assert.Equal(number, track.Number);
			Assert.Equal("Contract 7", track.Note);
		}

		[Fact]
		public void CertificateStoreFindsTheSignersCertificateByIdentity()
		{
			SignedData signedData = Load(Sign(false, null), true);

			// The lookup uses the signer identity from the parsed signature, and RawData is
			// compared with the signer's DER encoding to prove it is the same certificate.
			System.Security.Cryptography.X509Certificates.X509Certificate2 found = signedData.Store.Find(Assert.Single(signedData).Signer);
			Assert.NotNull(found);
			Assert.Equal(signer.GetEncoded(), found.RawData);
		}

		/// <summary>
		/// Returns the first offset where part occurs in data, or -1. The bound i + part.Length
		/// &lt;= data.Length keeps every window inside the array.
		/// </summary>
		private static int IndexOf(byte[] data, byte[] part)
		{
			for (int i = 0; i + part.Length <= data.Length; i++)
			{
				if (data.Skip(i).Take(part.Length).SequenceEqual(part))
				{
					return i;
				}
			}
			return -1;
		}

		// The signer's private key, for CMSSignature.Sign.
		private class RsaKey : ICryptoAlgorithm
		{
			private readonly AsymmetricKeyParameter key;

			public RsaKey(AsymmetricKeyParameter key)
			{
				this.key = key;
			}

			/// <summary>
			/// hashAlgorithm arrives as an OID string; DigestUtilities turns it into a digest name,
			/// and adding "withRSA" selects BouncyCastle's RSA signer for that digest.
			/// </summary>
			public byte[] SignData(byte[] data, string hashAlgorithm)
			{
				ISigner rsa = SignerUtilities.GetSigner(DigestUtilities.GetAlgorithmName(new DerObjectIdentifier(hashAlgorithm)) + "withRSA");
				rsa.Init(true, key);
				rsa.BlockUpdate(data, 0, data.Length);
				return rsa.GenerateSignature();
			}

			public byte[] SignData(Stream data, string hashAlgorithm)
			{
				// The stream is read to its end into memory and signed through the byte-array
				// overload.
				MemoryStream buffer = new MemoryStream();
				data.CopyTo(buffer);
				return SignData(buffer.ToArray(), hashAlgorithm);
			}

			/// <summary>
			/// Only SignData is needed for signing; every other operation throws
			/// NotSupportedException.
			/// </summary>
			public byte[] Sign(byte[] hash, string hashAlgorithm) { throw new NotSupportedException(); }
			public bool Verify(byte[] hash, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public bool VerifyData(Stream data, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public bool VerifyData(byte[] data, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public byte[] Encrypt(byte[] data) { throw new NotSupportedException(); }
			public Stream Encrypt(Stream data) { throw new NotSupportedException(); }
			public byte[] Decrypt(byte[] data) { throw new NotSupportedException(); }
			public Stream Decrypt(Stream data) { throw new NotSupportedException(); }
			public string Oid { get { return "1.2.840.113549.1.1.1"; } }
			public bool SupportsSign { get { return true; } }
			public bool Protected { get { return false; } }
			public void Dispose() { }
		}
	}
}
