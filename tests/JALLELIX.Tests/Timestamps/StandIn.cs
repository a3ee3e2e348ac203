/*
 * Runs the local HTTP services in-process on a free loopback port and turns the files they write
 * into objects the timestamp tests use: the root certificate as Root, and each signer's
 * certificate with its private key. The constructor reads root.cer only after Start, because the
 * services write that file into Folder. Dispose stops the services first and then deletes the
 * folder and everything in it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.IO;

namespace JALLELIX.Tests.Timestamps
{
	/// <summary>
	/// Starts the LocalServices stand-in in-process on 127.0.0.1 and reads back the files it
	/// writes: the root certificate and the signers' PFX files.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		public readonly LocalServices.Services Services;
		/// <summary>
		/// Each instance gets its own folder under the temp path, named by a GUID in "N" form (32
		/// hex digits, no hyphens), so separate runs never share files.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "timestamps-" + Guid.NewGuid().ToString("N"));

		public StandIn()
		{
			// Binding to port 0 lets the system pick a free port; the listener is stopped straight
			// away so the services can bind that port themselves.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Services = new LocalServices.Services(port, 0, Folder);
			Services.Start();
			Root = new X509Certificate(File.ReadAllBytes(Path.Combine(Folder, "root.cer")));
		}

		public X509Certificate Root { get; private set; }

		/// <summary>A store with the root, as trusted certificates.</summary>
		public X509CertificateCollectionStore Trusted()
		{
			return new X509CertificateCollectionStore(new[] { Root });
		}

		/// <summary>The signer's certificate and its private key, read from signer-NAME.pfx.</summary>
		public X509Certificate Signer(string name, out ICryptoAlgorithm key)
		{
			// The PFX is opened with a fixed password and read by the alias signer-NAME; for
			// example, Signer("good") reads signer-good.pfx under the alias signer-good.
			Pkcs12Store store = new Pkcs12Store(File.OpenRead(Path.Combine(Folder, "signer-" + name + ".pfx")), "test".ToCharArray());
			string alias = "signer-" + name;
			key = new RsaKey(store.GetKey(alias).Key);
			return new X509Certificate(store.GetCertificate(alias).Certificate.GetEncoded());
		}

		public void Dispose()
		{
			Services.Dispose();
			Directory.Delete(Folder, true);
		}

		/// <summary>An RSA private key for CMSSignature.Sign(ICryptoAlgorithm, ...): signs only.</summary>
		private sealed class RsaKey : ICryptoAlgorithm
		{
			private readonly AsymmetricKeyParameter key;

			public RsaKey(AsymmetricKeyParameter key)
			{
				this.key = key;
			}

			public byte[] SignData(byte[] data, string hashAlgorithm)
			{
				// hashAlgorithm is read as a digest OID string, not a name; RsaDigestSigner hashes
				// the data and returns a PKCS#1 v1.5 signature over the DigestInfo.
				RsaDigestSigner signer = new RsaDigestSigner(DigestUtilities.GetDigest(new DerObjectIdentifier(hashAlgorithm)));
				signer.Init(true, key);
				signer.BlockUpdate(data, 0, data.Length);
				return signer.GenerateSignature();
			}

			/// <summary>
			/// The whole stream is read into memory and then signed as bytes.
			/// </summary>
			public byte[] SignData(Stream data, string hashAlgorithm) { return SignData(Streams.ReadAll(data), hashAlgorithm); }
			public string Oid { get { return "1.2.840.113549.1.1.1"; } }
			public bool SupportsSign { get { return true; } }
			public bool Protected { get { return false; } }
			public void Dispose() { }
			/// <summary>
			/// Only signing is supported; encryption, decryption, verification and signing a
			/// precomputed hash all throw NotSupportedException.
			/// </summary>
			public byte[] Encrypt(byte[] data) { throw new NotSupportedException(); }
			public Stream Encrypt(Stream data) { throw new NotSupportedException(); }
			public byte[] Decrypt(byte[] data) { throw new NotSupportedException(); }
			public Stream Decrypt(Stream data) { throw new NotSupportedException(); }
			public bool VerifyData(Stream data, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public bool VerifyData(byte[] data, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public bool Verify(byte[] hash, string hashAlgorithm, byte[] signature) { throw new NotSupportedException(); }
			public byte[] Sign(byte[] hash, string hashAlgorithm) { throw new NotSupportedException(); }
		}
	}
}
