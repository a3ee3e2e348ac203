/*
 * Builds a throwaway SoftHSM2 token for each test: a config file and token directory under a fresh
 * temporary folder, a token initialised by softhsm2-util, and a self-signed certificate whose key
 * is imported through Pkcs11Store. The constructor's order matters: SOFTHSM2_CONF must name the
 * new config before softhsm2-util and LoadLibrary run, since both read it. That variable is set
 * for the whole process, not just this object. Dispose clears the store before deleting the
 * directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using JALLELIX.Security.Cryptography.X509.Store;

using Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.Pkcs11Tokens
{
	/// <summary>
	/// A SoftHSM2 token in a temporary directory, initialised with softhsm2-util, holding a
	/// self-signed certificate and its RSA key written through Pkcs11Store.ImportCertificate.
	/// </summary>
	public sealed class SoftHsmToken : IDisposable
	{
		public const string Module = "/usr/lib/softhsm/libsofthsm2.so";
		public const string Pin = "1234";

		readonly string directory = Path.Combine(Path.GetTempPath(), "Pkcs11Tokens-" + Guid.NewGuid().ToString("N"));

		public readonly Pkcs11Store Store = new Pkcs11Store();
		public readonly string[] Tokens;
		public readonly Certificate Certificate;
		public readonly RSAParameters Key;

		public SoftHsmToken()
		{
			Directory.CreateDirectory(Path.Combine(directory, "tokens"));
			string config = Path.Combine(directory, "softhsm2.conf");
			// Token files go into this instance's own tokens folder, and only errors are logged.
			File.WriteAllText(config, "directories.tokendir = " + Path.Combine(directory, "tokens") + "\nobjectstore.backend = file\nlog.level = ERROR\n");
			Environment.SetEnvironmentVariable("SOFTHSM2_CONF", config);
			// --free initialises the first free slot with the label, user PIN Pin and SO PIN 5678.
			Run("softhsm2-util", "--init-token --free --label Pkcs11Tokens --pin " + Pin + " --so-pin 5678");

			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
			AsymmetricCipherKeyPair key = generator.GenerateKeyPair();
			X509Name name = new X509Name("CN=Pkcs11Tokens Token Signer");
			X509V3CertificateGenerator certificate = new X509V3CertificateGenerator();
			// Ticks as the serial give each certificate a different number from the last.
			certificate.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			certificate.SetIssuerDN(name);
			certificate.SetSubjectDN(name);
			certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certificate.SetNotAfter(DateTime.UtcNow.AddDays(1));
			certificate.SetPublicKey(key.Public);
			Certificate = new Certificate(certificate.Generate(new Asn1SignatureFactory("SHA256WithRSA", key.Private)).CertificateStructure);
			// Kept as RSAParameters so a test can import the key again after deleting the
			// certificate.
			Key = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)key.Private);

			Tokens = Store.LoadLibrary(Module);
			// Imported into the first token the module lists, logging in with Pin.
			Store.ImportCertificate(Tokens[0], Certificate, Key, Secure(Pin));
		}

		public static SecureString Secure(string text)
		{
			SecureString secure = new SecureString();
			// Copied one character at a time; an empty string gives an empty SecureString.
			foreach (char c in text)
				secure.AppendChar(c);
			return secure;
		}

		static void Run(string file, string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo(file, arguments);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			using (Process process = Process.Start(start))
			{
				// Both streams are read to the end before waiting, and on a nonzero exit their
				// text goes into the exception message.
				string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new InvalidOperationException(file + ": " + output);
			}
		}

		public void Dispose()
		{
			Store.Clear();
			Directory.Delete(directory, true);
		}
	}
}
