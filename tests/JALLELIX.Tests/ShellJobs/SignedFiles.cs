/*
 * Builds a temporary folder of test files and runs the LocalServices PKI and responders on two
 * free loopback ports for as long as the fixture lives. The constructor works in order: it copies
 * the PKI root into Certs, writes Content as a plain file, puts a second PKI's root under "other",
 * signs four CMS files through Sign with certificates from Signer, and makes a changed copy of
 * valid.txt.cms. Tests get files by name through the indexer. Dispose stops both PKIs and deletes
 * the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.Providers.Internal;
using JALLELIX.Security.Cryptography.X509.Store;
using Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.Tests.ShellJobs
{
	/// <summary>
	/// A folder of files for the jobs: the LocalServices stand-in (test PKI, OCSP, CRL) on
	/// 127.0.0.1, its root in Certs (the trusted folder), and CMS files signed as the ESign wizard
	/// signs (advanced signature, SHA-256, the signer's certificate carried).
	/// </summary>
	public sealed class SignedFiles : IDisposable
	{
		public static readonly byte[] Content = Encoding.ASCII.GetBytes("ShellJobs signed content");

		readonly LocalServices.Services services;
		/// <summary>
		/// A second test PKI whose root is never copied into Certs, so its signer has no trusted
		/// issuer; its root is written under "other" for importing.
		/// </summary>
		readonly Cms.TestPki other = new Cms.TestPki();

		public readonly string Folder = Path.Combine(Path.GetTempPath(), "shelljobs-" + Guid.NewGuid().ToString("N"));

		public SignedFiles()
		{
			// Each FreePort call asks the OS for its own unused loopback port; the PKI files land
			// under pki, which the copy below needs.
			services = new LocalServices.Services(FreePort(), FreePort(), Path.Combine(Folder, "pki"));
			services.Start();
			Directory.CreateDirectory(Certs);
			File.Copy(Path.Combine(Folder, "pki", "root.cer"), Path.Combine(Certs, "root.cer"));

			File.WriteAllBytes(Path.Combine(Folder, "plain.txt"), Content);
			Directory.CreateDirectory(Path.Combine(Folder, "other"));
			File.WriteAllBytes(Path.Combine(Folder, "other", "root.cer"), other.Root.GetEncoded());
			Sign("valid.txt.cms", Signer("good"), false);
			Sign("revoked.txt.cms", Signer("revoked"), false);
			Sign("untrusted.txt.cms", other.UntrustedSigner, false);
			Sign("detached.txt.cms", Signer("good"), true);
			// The content changed after signing: one letter of it in the file.
			byte[] changed = File.ReadAllBytes(Path.Combine(Folder, "valid.txt.cms"));
			// The first match of Content in the encoded file is its embedded content; flipping bit
			// 0x20 of the second byte turns 'h' into 'H', giving "SHellJobs signed content" while
			// the signature still covers the original bytes.
			changed[IndexOf(changed, Content) + 1] ^= 0x20;
			File.WriteAllBytes(Path.Combine(Folder, "changed.txt.cms"), changed);
		}

		/// <summary>The trusted folder (esign@certificatePath).</summary>
		public string Certs
		{
			get { return Path.Combine(Folder, "Certs"); }
		}

		public string BaseUrl
		{
			get { return services.BaseUrl; }
		}

		public string this[string name]
		{
			get { return Path.Combine(Folder, name); }
		}

		/// <summary>The stand-in's signer-NAME.pfx as JALLELIX.Security.Cryptography's certificate with its private key.</summary>
		Certificate Signer(string name)
		{
			Pkcs12Store pfx;
			using (Stream stream = File.OpenRead(Path.Combine(Folder, "pki", "signer-" + name + ".pfx")))
				pfx = new Pkcs12Store(stream, LocalServices.TestPki.PfxPassword.ToCharArray());
			// The first alias holding a private key is the signer; the key is read once, and each
			// call of the delegate builds a fresh RSA provider from it, whatever digest OID it
			// receives.
			string alias = pfx.Aliases.Cast<string>().First(a => pfx.IsKeyEntry(a));
			RSAParameters key = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)pfx.GetKey(alias).Key);
			return new Certificate(X509CertificateStructure.GetInstance(pfx.GetCertificate(alias).Certificate.GetEncoded()), null, delegate(string digestOid)
			{
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				rsa.ImportParameters(key);
				return new RSAAlgorithmWrapper(rsa);
			});
		}

		void Sign(string name, Certificate signer, bool detached)
		{
			CMSSignedData signedData = new CMSSignedData();
			signedData.SetDataSource(new BufferSource(Content));
			// A detached file keeps only the signature, so a reader has to supply the content
			// separately.
			signedData.Content.Detached = detached;
			CMSSignature signature = signedData.AddSignature();
			signature.SigningTime = DateTime.UtcNow;
			signature.DigestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("2.16.840.1.101.3.4.2.1"), DerNull.Instance);
			signature.Sign(signer, new X509CertificateCollectionStore(new[] { signer }), new SigningOptions { AdvancedSignature = true });
			File.WriteAllBytes(Path.Combine(Folder, name), signedData.Save().GetEncoded());
		}

		static int IndexOf(byte[] data, byte[] part)
		{
			// Compares the part at each start index in turn; throws when Content is not embedded
			// in the data.
			for (int i = 0; i + part.Length <= data.Length; i++)
				if (data.Skip(i).Take(part.Length).SequenceEqual(part))
					return i;
			throw new InvalidOperationException("The content is not in the signed data.");
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			services.Dispose();
			other.Dispose();
			// An IOException while deleting, such as a file still held open, is ignored so
			// disposal still completes.
			try { Directory.Delete(Folder, true); }
			catch (IOException) { }
		}
	}
}
