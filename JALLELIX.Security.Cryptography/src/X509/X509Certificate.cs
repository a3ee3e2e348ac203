using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.X509
{
	/// <summary>
	/// Returns the private key of a certificate, for the given digest algorithm id.
	/// </summary>
	internal delegate ICryptoAlgorithm PrivateKeyProvider(string digestOid);

	/// <summary>
	/// Represents an X.509 certificate. A certificate read from a store also carries the store it
	/// came from and, when the store holds one, access to its private key.
	/// </summary>
	public class X509Certificate
	{
		#region Members

		private X509CertificateStructure structure;
		private IX509CertificateStore ownerStore;
		private PrivateKeyProvider privateKey;
		private X509PublicKey publicKey;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="X509Certificate"/> class from its DER encoding.
		/// </summary>
		/// <param name="rawData">The DER encoded certificate.</param>
		public X509Certificate(byte[] rawData)
			: this(X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(rawData)))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="X509Certificate"/> class.
		/// </summary>
		/// <param name="structure">The certificate structure.</param>
		public X509Certificate(X509CertificateStructure structure)
		{
			if (structure == null)
				throw new ArgumentNullException("structure");

			this.structure = structure;
		}

		/// <summary>
		/// Initializes a certificate owned by a store, whose private key the store provides.
		/// </summary>
		internal X509Certificate(X509CertificateStructure structure, IX509CertificateStore ownerStore, PrivateKeyProvider privateKey)
			: this(structure)
		{
			this.ownerStore = ownerStore;
			this.privateKey = privateKey;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the serial number.
		/// </summary>
		public DerInteger SerialNumber
		{
			get { return structure.SerialNumber; }
		}

		/// <summary>
		/// Gets the issuer name.
		/// </summary>
		public X509Name IssuerDN
		{
			get { return structure.Issuer; }
		}

		/// <summary>
		/// Gets the subject name.
		/// </summary>
		public X509Name SubjectDN
		{
			get { return structure.Subject; }
		}

		/// <summary>
		/// Gets the start of the validity period (UTC).
		/// </summary>
		public DateTime NotBefore
		{
			get { return structure.StartDate.ToDateTime(); }
		}

		/// <summary>
		/// Gets the end of the validity period (UTC).
		/// </summary>
		public DateTime NotAfter
		{
			get { return structure.EndDate.ToDateTime(); }
		}

		/// <summary>
		/// Gets the signature algorithm of the certificate.
		/// </summary>
		public AlgorithmIdentifier SignatureAlgorithm
		{
			get { return structure.SignatureAlgorithm; }
		}

		/// <summary>
		/// Gets the digest algorithm of the certificate's signature algorithm.
		/// </summary>
		public AlgorithmIdentifier DigestAlgorithm
		{
			get { return new AlgorithmIdentifier(new DerObjectIdentifier(GetDigestOid(SignatureAlgorithm.Algorithm.Id)), DerNull.Instance); }
		}

		/// <summary>
		/// Gets the public key.
		/// </summary>
		public X509PublicKey PublicKey
		{
			get
			{
				if (publicKey == null)
					publicKey = new X509PublicKey(structure.SubjectPublicKeyInfo);
				return publicKey;
			}
		}

		/// <summary>
		/// Gets whether the issuer name equals the subject name.
		/// </summary>
		public bool IsSelfSigned
		{
			get { return IssuerDN.Equivalent(SubjectDN); }
		}

		/// <summary>
		/// Gets whether the private key of this certificate can be obtained.
		/// </summary>
		public bool HasPrivateKey
		{
			get { return privateKey != null; }
		}

		/// <summary>
		/// Gets the store this certificate was read from, or null.
		/// </summary>
		public IX509CertificateStore OwnerStore
		{
			get { return ownerStore; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the private key for signing with the given digest algorithm.
		/// </summary>
		/// <param name="digestOid">The digest algorithm id.</param>
		public ICryptoAlgorithm GetPrivateKey(string digestOid)
		{
			if (privateKey == null)
				throw new CryptographyException(LocalizedStrings.CertificateDoesNotHavePrivate);

			return privateKey(digestOid);
		}

		/// <summary>
		/// Returns the SHA-1 digest of the encoded certificate.
		/// </summary>
		public byte[] GetDigest()
		{
			return GetDigest("1.3.14.3.2.26");
		}

		/// <summary>
		/// Returns the digest of the encoded certificate.
		/// </summary>
		/// <param name="digestOid">The digest algorithm id.</param>
		public byte[] GetDigest(string digestOid)
		{
			return DigestFactory.CreateDigest(digestOid).ComputeDigest(GetEncoded());
		}

		/// <summary>
		/// Returns the certificate structure.
		/// </summary>
		public X509CertificateStructure GetStructure()
		{
			return structure;
		}

		/// <summary>
		/// Returns the DER encoding of the certificate.
		/// </summary>
		public byte[] GetEncoded()
		{
			return structure.GetDerEncoded();
		}

		/// <summary>
		/// Returns the extension with the given id, or null.
		/// </summary>
		public X509Extension GetExtension(DerObjectIdentifier oid)
		{
			X509Extensions extensions = structure.TbsCertificate.Extensions;
			return extensions == null ? null : extensions.GetExtension(oid);
		}

		/// <summary>
		/// Returns the value of the extension with the given id, or null.
		/// </summary>
		public Asn1OctetString GetExtensionValue(DerObjectIdentifier oid)
		{
			X509Extension extension = GetExtension(oid);
			return extension == null ? null : extension.Value;
		}

		/// <summary>
		/// Determines whether the certificate is valid at the given time.
		/// </summary>
		public bool IsValid(DateTime time)
		{
			return time >= NotBefore && time <= NotAfter;
		}

		/// <summary>
		/// Throws when the certificate is not valid at the given time.
		/// </summary>
		/// <exception cref="CertificateExpiredException">The time is after the validity period.</exception>
		/// <exception cref="CertificateNotYetValidException">The time is before the validity period.</exception>
		public void CheckValidity(DateTime time)
		{
			if (time > NotAfter)
				throw new CertificateExpiredException(LocalizedStrings.CertificateExpired);
			if (time < NotBefore)
				throw new CertificateNotYetValidException(LocalizedStrings.CertificateNotYetValid);
		}

		/// <summary>
		/// Verifies the signature of this certificate with the public key of its issuer.
		/// </summary>
		/// <param name="publicKey">The issuer's public key.</param>
		/// <exception cref="CertificateInvalidSignature">The signature does not verify.</exception>
		public void Verify(ICryptoAlgorithm publicKey)
		{
			if (publicKey == null)
				throw new ArgumentNullException("publicKey");

			bool valid;
			try
			{
				valid = publicKey.VerifyData(structure.TbsCertificate.GetDerEncoded(), DigestAlgorithm.Algorithm.Id, structure.Signature.GetBytes());
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				valid = false;
			}

			if (!valid)
				throw new CertificateInvalidSignature(LocalizedStrings.CertificateInvalidSignature);
		}

		/// <summary>
		/// Returns a copy of this certificate owned by the given store; the private key stays
		/// reachable through the copy.
		/// </summary>
		public X509Certificate Clone(IX509CertificateStore store)
		{
			return new X509Certificate(structure, store, privateKey);
		}

		/// <summary>
		/// Two certificates are equal when their encodings are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;

			X509Certificate other = obj as X509Certificate;
			return other != null && structure.Equals(other.structure);
		}

		public override int GetHashCode()
		{
			return structure.GetHashCode();
		}

		public override string ToString()
		{
			return SubjectDN.ToString();
		}

		/// <summary>
		/// Maps a signature algorithm id to the id of its digest algorithm.
		/// </summary>
		internal static string GetDigestOid(string signatureOid)
		{
			switch (signatureOid)
			{
				case "1.2.840.113549.1.1.4":
					return "1.2.840.113549.2.5";
				case "1.2.840.113549.1.1.5":
				case "1.2.840.10040.4.3":
				case "1.2.840.10045.4.1":
				case "1.3.14.3.2.29":
					return "1.3.14.3.2.26";
				case "1.2.840.113549.1.1.11":
				case "2.16.840.1.101.3.4.3.2":
				case "1.2.840.10045.4.3.2":
					return "2.16.840.1.101.3.4.2.1";
				case "1.2.840.113549.1.1.12":
				case "1.2.840.10045.4.3.3":
					return "2.16.840.1.101.3.4.2.2";
				case "1.2.840.113549.1.1.13":
				case "1.2.840.10045.4.3.4":
					return "2.16.840.1.101.3.4.2.3";
				case "1.3.36.3.3.1.2":
					return "1.3.36.3.2.1";
				default:
					throw new NotSupportedException(string.Format(LocalizedStrings.UnknownHashAlgorithm, signatureOid));
			}
		}

		#endregion
	}
}
