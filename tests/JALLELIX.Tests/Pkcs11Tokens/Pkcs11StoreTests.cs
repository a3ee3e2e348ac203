/*
 * Runs Pkcs11Store against a SoftHSM2 token that SoftHsmToken sets up with one certificate and its
 * RSA key. The tests cover listing tokens and certificates, and logging in with the PIN through
 * the RequestPIN event. They also cover signing a CMS signature with the token's key and verifying
 * it after a round trip through DER, and deleting and importing the certificate. Each token is
 * disposed at the end of its test, which clears its store and removes the token directory.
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

namespace JALLELIX.Tests.Pkcs11Tokens
{
	/// <summary>
	/// Pkcs11Store over SoftHSM2: each test initialises its own token (the library reads its
	/// configuration when the store loads it), so the tests of this class don't run in parallel.
	/// </summary>
	[Collection("SoftHSM2")]
	public class Pkcs11StoreTests
	{
		/// <summary>
		/// Dotted OID of SHA-256, used both to get the private key and as the CMS digest algorithm.
		/// </summary>
		const string Sha256 = "2.16.840.1.101.3.4.2.1";

		[Fact]
		public void LoadLibrary_lists_the_token_and_its_certificate()
		{
			using (SoftHsmToken token = new SoftHsmToken())
			{
				// A second store of its own, beside token.Store, so its freshly loaded list can be
				// compared with the token's; the finally clears it even when an assertion fails.
				Pkcs11Store store = new Pkcs11Store();
				try
				{
					string[] tokens = store.LoadLibrary(SoftHsmToken.Module);

					Assert.Equal(token.Tokens, tokens);
					Assert.StartsWith("SoftHSM slot", Assert.Single(tokens));
					X509Certificate certificate = Assert.Single(store.Certificates);
					Assert.Equal(token.Certificate, certificate);
					Assert.Same(store, certificate.OwnerStore);
					// The store reports the key that SoftHsmToken imported along with the
					// certificate.
					Assert.True(certificate.HasPrivateKey);
				}
				finally
				{
					store.Clear();
				}
			}
			// A module path that does not exist must throw this exception type.
			Assert.Throws<InvalidPkcs11LibraryException>(() => new Pkcs11Store().LoadLibrary("/nonexistent/libpkcs11.so"));
		}

		[Fact]
		public void Private_key_logs_in_with_the_PIN_the_store_asks_for()
		{
			using (SoftHsmToken token = new SoftHsmToken())
			{
				string pin = "0000";
				// The handler reads pin when the store asks for it, so changing pin below changes
				// what the next request gets.
				token.Store.RequestPIN += delegate(RequestPINEventArgs args) { args.Set(SoftHsmToken.Secure(pin)); };
				X509Certificate certificate = token.Store.Certificates[0];

				// "0000" is not the token's PIN, so the login fails.
				Assert.Throws<WrongPINException>(() => certificate.GetPrivateKey(Sha256));

				pin = SoftHsmToken.Pin;
				using (ICryptoAlgorithm key = certificate.GetPrivateKey(Sha256))
				{
					Assert.True(key.Protected);
					Assert.True(key.SupportsSign);
				}
			}
		}

		[Fact]
		public void Token_key_signs_a_CMS_signature_that_verifies()
		{
			byte[] data = Encoding.UTF8.GetBytes("Pkcs11Tokens signed content");
			using (SoftHsmToken token = new SoftHsmToken())
			{
				token.Store.RequestPIN += delegate(RequestPINEventArgs args) { args.Set(SoftHsmToken.Secure(SoftHsmToken.Pin)); };

				CMSSignedData signedData = new CMSSignedData();
				signedData.SetDataSource(new BufferSource(data));
				CMSSignature signature = signedData.AddSignature();
				signature.SigningTime = DateTime.UtcNow;
				signature.DigestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier(Sha256), DerNull.Instance);
				// AdvancedSignature here matches the SignatureForm the verification options ask
				// for below.
				signature.Sign(token.Store.Certificates[0], new SigningOptions { AdvancedSignature = true });

				CMSSignedData loaded = new CMSSignedData();
				// Saved, DER-encoded and parsed again, so verification works on the encoded form
				// rather than the object just built.
				loaded.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(signedData.Save().GetEncoded())));
				VerificationOptions options = new VerificationOptions();
				options.Form = SignatureForm.AdvancedSignature;
				// The certificate is self-signed, so it has to be trusted directly.
				options.TrustedCertificates.Add(token.Certificate);
				Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(options));
			}
		}

		[Fact]
		public void Certificate_is_deleted_and_imported_with_the_PIN()
		{
			using (SoftHsmToken token = new SoftHsmToken())
			{
				X509Certificate certificate = token.Store.Certificates[0];
				Assert.Throws<WrongPINException>(() => token.Store.DeleteCertificate(certificate, SoftHsmToken.Secure("0000")));

				token.Store.DeleteCertificate(certificate, SoftHsmToken.Secure(SoftHsmToken.Pin));
				Assert.Empty(token.Store.Certificates);
				// Still empty after Refresh shows the deletion reached the token, not only the
				// in-memory list.
				token.Store.Refresh();
				Assert.Empty(token.Store.Certificates);

				// Put back with the same key and the correct PIN into the first token.
				token.Store.ImportCertificate(token.Tokens[0], token.Certificate, token.Key, SoftHsmToken.Secure(SoftHsmToken.Pin));
				token.Store.Refresh();
				Assert.Equal(token.Certificate, Assert.Single(token.Store.Certificates));
			}
		}
	}
}
