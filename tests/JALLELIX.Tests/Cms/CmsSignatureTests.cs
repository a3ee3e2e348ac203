/*
 * Builds CMS signed data from the shared TestPki certificates, encodes it, loads it back and
 * checks what verification reports. NewSignedData sets the content and the detached flag, adds one
 * signature through Sign and saves it to DER bytes. Load parses those bytes into a fresh
 * CMSSignedData, so each check runs on the decoded form, not on the object that was signed.
 * Trusting builds advanced-signature options whose trusted set holds only the roots given. One
 * TestPki is built for the class and shared by all its tests.
 */
using System;
using System.Text;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;
using Xunit;

namespace JALLELIX.Tests.Cms
{
	public class CmsSignatureTests : IClassFixture<TestPki>
	{
		/// <summary>
		/// The signed content; detached signatures carry no copy of it, so their tests must hand
		/// these same bytes back before verifying.
		/// </summary>
		static readonly byte[] Data = Encoding.UTF8.GetBytes("Cms signed content");
		readonly TestPki pki;

		public CmsSignatureTests(TestPki pki)
		{
			this.pki = pki;
		}

		/// <summary>
		/// Signs as the ESign wizard does: advanced signature, SHA-256, signing time, the signer's
		/// chain taken from the given store.
		/// </summary>
		static void Sign(CMSSignature signature, X509Certificate certificate, params X509Certificate[] store)
		{
			signature.SigningTime = DateTime.UtcNow;
			signature.DigestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("2.16.840.1.101.3.4.2.1"), DerNull.Instance);
			// The certificates passed as the store end up in the saved data: the attached test
			// passes the signer and the root and then finds two certificates.
			signature.Sign(certificate, new X509CertificateCollectionStore(store), new SigningOptions { AdvancedSignature = true });
		}

		static byte[] NewSignedData(X509Certificate certificate, bool detached, params X509Certificate[] store)
		{
			CMSSignedData signedData = new CMSSignedData();
			signedData.SetDataSource(new BufferSource(Data));
			// With true the encoded signed data leaves the content out, and it must be supplied
			// again through SetDataSource after loading.
			signedData.Content.Detached = detached;
			Sign(signedData.AddSignature(), certificate, store);
			return signedData.Save().GetEncoded();
		}

		static CMSSignedData Load(byte[] encoded)
		{
			CMSSignedData signedData = new CMSSignedData();
			// Asn1Object.FromByteArray decodes the DER bytes, and ContentInfo.GetInstance reads
			// them as the outer CMS structure that Load expects.
			signedData.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(encoded)));
			return signedData;
		}

		VerificationOptions Trusting(params X509Certificate[] roots)
		{
			VerificationOptions options = new VerificationOptions();
			// The form checked matches the AdvancedSignature option used in Sign; only the given
			// roots count as trusted.
			options.Form = SignatureForm.AdvancedSignature;
			options.TrustedCertificates.AddRange(roots);
			return options;
		}

		[Fact]
		public void Attached_signature_carries_content_and_verifies_against_trusted_root()
		{
			// Store holds Signer and Root, so loaded.Certificates.Count is 2, and the content
			// length read back equals Data.Length.
			CMSSignedData loaded = Load(NewSignedData(pki.Signer, false, pki.Signer, pki.Root));

			Assert.False(loaded.Content.Detached);
			using (System.IO.Stream stream = loaded.Content.Source.CreateNewStream())
				Assert.Equal(Data.Length, stream.Length);
			Assert.Equal(2, loaded.Certificates.Count);
			Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(Trusting(pki.Root)));
		}

		[Fact]
		public void Detached_signature_needs_its_content_to_verify()
		{
			CMSSignedData loaded = Load(NewSignedData(pki.Signer, true, pki.Signer));

			Assert.True(loaded.Content.Detached);
			// Without its content a detached signature makes Verify throw a CryptographyException
			// rather than return a validity value.
			Assert.ThrowsAny<CryptographyException>(() => loaded[0].Verify(Trusting(pki.Root)));

			// Supplying the original bytes is enough for the same signature to verify as Valid.
			loaded.SetDataSource(new BufferSource(Data));
			Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(Trusting(pki.Root)));
		}

		[Fact]
		public void Counter_signature_signs_the_signature_and_verifies()
		{
			CMSSignedData signedData = Load(NewSignedData(pki.Signer, false, pki.Signer));
			// AddSignature on a signature, not on the signed data, adds a counter signature
			// beneath signer 0; compare the parallel signature added on the signed data itself.
			Sign(signedData[0].AddSignature(), pki.Signer2, pki.Signer2);

			CMSSignedData loaded = Load(signedData.Save().GetEncoded());

			Assert.Equal(1, loaded[0].CounterSignatureCount);
			// loaded[0][0] is the first counter signature of the first signature.
			Assert.Equal(SignatureValidity.Valid, loaded[0][0].Verify(Trusting(pki.Root)));
			// The first signature still verifies after the counter signature was added and the
			// data saved again.
			Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(Trusting(pki.Root)));
		}

		[Fact]
		public void Parallel_signature_is_added_beside_the_first()
		{
			CMSSignedData signedData = Load(NewSignedData(pki.Signer, false, pki.Signer));
			// Added on the signed data itself, the second signature sits beside the first, so
			// SignatureCount becomes 2.
			Sign(signedData.AddSignature(), pki.Signer2, pki.Signer2);

			CMSSignedData loaded = Load(signedData.Save().GetEncoded());

			Assert.Equal(2, loaded.SignatureCount);
			Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(Trusting(pki.Root)));
			Assert.Equal(SignatureValidity.Valid, loaded[1].Verify(Trusting(pki.Root)));
		}

		[Fact]
		public void Verify_reports_invalid_signature_changed_content_untrusted_issuer_and_expired_certificate()
		{
			// signed attributes changed after signing: the key no longer verifies them
			CMSSignedData tampered = Load(NewSignedData(pki.Signer, false, pki.Signer));
			// Changing a signed attribute after signing makes Verify return Invalid instead of
			// throwing, unlike the three cases below.
			tampered[0].SignedAttributes["1.2.840.113549.1.9.13"] = new DerUtf8String("added later").GetEncoded();
			Assert.Equal(SignatureValidity.Invalid, tampered[0].Verify(Trusting(pki.Root)));

			CMSSignedData changed = Load(NewSignedData(pki.Signer, true, pki.Signer));
			changed.SetDataSource(new BufferSource(Encoding.UTF8.GetBytes("other content")));
			// Other content given to a detached signature throws SignatureValidationException.
			Assert.Throws<SignatureValidationException>(() => changed[0].Verify(Trusting(pki.Root)));

			CMSSignedData untrusted = Load(NewSignedData(pki.UntrustedSigner, false, pki.UntrustedSigner));
			// UntrustedSigner's issuer is not among the trusted roots, so verification throws
			// IssuerNotFoundException.
			Assert.Throws<IssuerNotFoundException>(() => untrusted[0].Verify(Trusting(pki.Root)));

			CMSSignedData expired = Load(NewSignedData(pki.Expired, false, pki.Expired));
			// Expired's validity ran from three days ago to one day ago, so verification throws
			// CertificateExpiredException.
			Assert.Throws<CertificateExpiredException>(() => expired[0].Verify(Trusting(pki.Root)));
		}
	}
}
