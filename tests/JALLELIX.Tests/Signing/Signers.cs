using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using JALLELIX.Security.Cryptography.Pkcs11;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.WinForms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using X509Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.Signing
{
	/// <summary>
	/// The stand-ins on 127.0.0.1 and signers in the two places the wizard finds certificates: the
	/// stand-in PKI's "good" signer on a SoftHSM2 token, and one more in Mono's CurrentUser\My store.
	/// </summary>
	public sealed class Signers : IDisposable
	{
		public const string Pin = "1234";

		public readonly string Folder = Path.Combine(Path.GetTempPath(), "signing-" + Guid.NewGuid().ToString("N"));
		public readonly LocalServices.Services Services;
		public readonly X509Certificate Root;
		public readonly X509Certificate Good;
		public readonly X509Certificate StoreSigner;

		/// <summary>
		/// A copy of SoftHSM2 of its own: the library reads SOFTHSM2_CONF once, when it is first
		/// initialised in the process, and Pkcs11Tokens initialises /usr/lib's with its own tokens.
		/// </summary>
		public readonly string Module;

		/// <summary>Keeps the module initialised on this token while the tests run.</summary>
		private readonly Pkcs11Store tokenStore = new Pkcs11Store();
		private readonly X509Certificate2 storeCertificate;
		private readonly string keyContainer;

		public Signers()
		{
			// The configuration is read (and the services registered) before the slow part: a
			// FileViewer or PKCS#11 settings page closing in a test of another collection saves
			// the configuration file, and a first read during that write leaves the sections missing.
			Ui.Services();

			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Services = new LocalServices.Services(port, 0, Folder);
			Services.Start();
			Root = new X509Certificate(File.ReadAllBytes(Path.Combine(Folder, "root.cer")));

			Pkcs12Store pfx = new Pkcs12Store(File.OpenRead(Path.Combine(Folder, "signer-good.pfx")), LocalServices.TestPki.PfxPassword.ToCharArray());
			Org.BouncyCastle.X509.X509Certificate good = pfx.GetCertificate("signer-good").Certificate;
			Good = new X509Certificate(good.GetEncoded());
			RSAParameters key = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pfx.GetKey("signer-good").Key);

			// The token: SoftHSM2 in a folder of its own, with the signer written by Pkcs11Store.
			string tokens = Path.Combine(Folder, "tokens");
			Directory.CreateDirectory(tokens);
			string config = Path.Combine(Folder, "softhsm2.conf");
			File.WriteAllText(config, "directories.tokendir = " + tokens + "\nobjectstore.backend = file\nlog.level = ERROR\n");
			// Beside the tests, not in the temporary folder: the configuration may be saved by
			// another test while the wizard's library is named in it.
			Module = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Signing-libsofthsm2.so");
			if (!File.Exists(Module))
				File.Copy("/usr/lib/softhsm/libsofthsm2.so", Module);
			ProcessStartInfo init = new ProcessStartInfo("softhsm2-util", "--init-token --free --label Signing --pin " + Pin + " --so-pin 5678");
			init.UseShellExecute = false;
			init.RedirectStandardOutput = true;
			init.EnvironmentVariables["SOFTHSM2_CONF"] = config;
			using (Process process = Process.Start(init))
			{
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
			}
			string before = Environment.GetEnvironmentVariable("SOFTHSM2_CONF");
			Environment.SetEnvironmentVariable("SOFTHSM2_CONF", config);
			string[] slots;
			try
			{
				slots = tokenStore.LoadLibrary(Module);
			}
			finally
			{
				Environment.SetEnvironmentVariable("SOFTHSM2_CONF", before);
			}
			tokenStore.ImportCertificate(slots[0], Good, key, Secure(Pin));

			// The store: Mono keeps only the certificate in CurrentUser\My; it gives the
			// certificate its private key when a key pair is kept in the CSP container named by
			// the hex of the certificate's TBS hash (certmgr -importKey does the same). Mono's BTLS
			// drops a key with a leading zero byte in a parameter, so the signer's key is drawn
			// without one; the stand-in's root issues it.
			RSAParameters storeKey;
			AsymmetricCipherKeyPair pair;
			do
			{
				RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
				generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
				pair = generator.GenerateKeyPair();
				storeKey = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pair.Private);
			}
			while (new[] { storeKey.D, storeKey.P, storeKey.Q, storeKey.DP, storeKey.DQ, storeKey.InverseQ }.Any(b => b[0] == 0));
			Org.BouncyCastle.X509.X509V3CertificateGenerator issue = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
			issue.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
			issue.SetIssuerDN(Services.Pki.Root.SubjectDN);
			issue.SetSubjectDN(new X509Name("CN=Signing Store Signer,O=LocalServices"));
			issue.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			issue.SetNotAfter(DateTime.UtcNow.AddDays(1));
			issue.SetPublicKey(pair.Public);
			// Checked against the stand-in's CRL: the OCSP responder knows only the PKI's own signers.
			issue.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] {
				new DistributionPoint(new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, Services.Pki.CrlUrl))), null, null) }));
			Org.BouncyCastle.X509.X509Certificate stored = issue.Generate(new Asn1SignatureFactory("SHA256WithRSA", Services.Pki.RootKey));
			StoreSigner = new X509Certificate(stored.GetEncoded());
			storeCertificate = new X509Certificate2(stored.GetEncoded());
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			store.Add(storeCertificate);
			store.Close();
			keyContainer = BitConverter.ToString(SHA256.Create().ComputeHash(stored.GetTbsCertificate())).Replace("-", "");
			CspParameters csp = new CspParameters();
			csp.KeyContainerName = keyContainer;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp))
			{
				// Mono saves the pair when PersistKeyInCsp is set: after the import, not before.
				rsa.ImportParameters(storeKey);
				rsa.PersistKeyInCsp = true;
			}
		}

		/// <summary>The token: PIN-protected, with the signer the stand-in's OCSP responder knows.</summary>
		public Pkcs11Store TokenStore
		{
			get { return tokenStore; }
		}

		/// <summary>
		/// Ends the user's login on the token: PKCS#11 keeps it for the whole library, so after a
		/// signing the token asks for no PIN until it is logged out.
		/// </summary>
		public void LogOut()
		{
			Pkcs11Session session = (Pkcs11Session)((System.Collections.IList)typeof(Pkcs11Store).GetField("sessions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tokenStore))[0];
			session.Login(Pin, false);
			session.Logout();
		}

		public static SecureString Secure(string text)
		{
			SecureString secure = new SecureString();
			foreach (char c in text)
				secure.AppendChar(c);
			return secure;
		}

		public void Dispose()
		{
			JALLELIX.ESign.WinControls.Service service = ServiceContainer.Get<JALLELIX.ESign.WinControls.Service>();
			if (service.ESignSection.PKCS11Libraries["Signing"] != null)
			{
				service.ESignSection.PKCS11Libraries.Remove("Signing");
				service.Configuration.Save();
			}
			tokenStore.Clear();
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			store.Remove(storeCertificate);
			store.Close();
			CspParameters csp = new CspParameters();
			csp.KeyContainerName = keyContainer;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp))
			{
				rsa.PersistKeyInCsp = false;
				rsa.Clear();
			}
			Services.Dispose();
			Directory.Delete(Folder, true);
		}
	}
}
