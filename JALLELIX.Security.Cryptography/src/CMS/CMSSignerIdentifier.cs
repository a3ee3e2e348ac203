using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Esf;

using ESSCertIDv2 = Org.BouncyCastle.Asn1.Ess.EssCertIDv2;
using OtherCertID = Org.BouncyCastle.Asn1.Esf.OtherCertID;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// Identifies a signer certificate by its digest and, optionally, its issuer and serial number.
	/// </summary>
	public class CMSSignerIdentifier
	{
		/// <summary>
		/// Version one ESS certificate ids carry no algorithm field, so their hash is taken to be
		/// SHA-1.
		/// </summary>
		private const string Sha1Oid = "1.3.14.3.2.26";

		private DerInteger serialNumber;
		private GeneralNames issuer;
		private CMSDigest digest;

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSSignerIdentifier"/> class.
		/// </summary>
		/// <param name="certId">The other certificate id.</param>
		public CMSSignerIdentifier(OtherCertID certId)
		{
			string digestOid = Sha1Oid;

			// A missing hash algorithm is treated as SHA-1.
			if (certId.OtherCertHash.HashAlgorithm != null)
				digestOid = certId.OtherCertHash.HashAlgorithm.ObjectID.Id;

			Digest = new CMSDigest(digestOid, certId.OtherCertHash.GetHashValue());

			if (certId.IssuerSerial != null)
			{
				Issuer = certId.IssuerSerial.Issuer;
				SerialNumber = certId.IssuerSerial.Serial;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSSignerIdentifier"/> class.
		/// </summary>
		/// <param name="certId">The ESS certificate id.</param>
		public CMSSignerIdentifier(EssCertID certId)
		{
			Digest = new CMSDigest(Sha1Oid, certId.GetCertHash());

			if (certId.IssuerSerial != null)
			{
				Issuer = certId.IssuerSerial.Issuer;
				SerialNumber = certId.IssuerSerial.Serial;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSSignerIdentifier"/> class.
		/// </summary>
		/// <param name="certId">The ESS certificate id, version 2.</param>
		public CMSSignerIdentifier(ESSCertIDv2 certId)
		{
			// This assigns the field directly where the other constructors use the property; both
			// store the same value.
			digest = new CMSDigest(certId.HashAlgorithm.ObjectID.Id, certId.GetCertHash());

			if (certId.IssuerSerial != null)
			{
				Issuer = certId.IssuerSerial.Issuer;
				SerialNumber = certId.IssuerSerial.Serial;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSSignerIdentifier"/> class.
		/// </summary>
		public CMSSignerIdentifier()
		{
		}

		/// <summary>
		/// Gets or sets the serial number of the certificate.
		/// </summary>
		/// <value>The serial number.</value>
		public DerInteger SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		/// <summary>
		/// Gets or sets the issuer of the certificate.
		/// </summary>
		/// <value>The issuer.</value>
		public GeneralNames Issuer
		{
			get { return issuer; }
			set { issuer = value; }
		}

		/// <summary>
		/// Gets or sets the digest of the certificate.
		/// </summary>
		/// <value>The digest.</value>
		public CMSDigest Digest
		{
			get { return digest; }
			set { digest = value; }
		}

		/// <summary>
		/// otherType takes precedence over v2. Issuer and serial may be null; they are passed to
		/// IssuerSerial exactly as held.
		/// </summary>
		internal Asn1Encodable Save(bool v2, bool otherType)
		{
			IssuerSerial issuerSerial = new IssuerSerial(issuer, serialNumber);

			if (otherType)
				return new OtherCertID(
					new OtherHash(new OtherHashAlgAndValue(new AlgorithmIdentifier(new DerObjectIdentifier(digest.DigestAlgorithm), DerNull.Instance), digest.DigestValue)),
					issuerSerial);

			if (v2)
				return new ESSCertIDv2(new AlgorithmIdentifier(new DerObjectIdentifier(digest.DigestAlgorithm), DerNull.Instance), digest.DigestValue, issuerSerial);

			return new EssCertID(digest.DigestValue, issuerSerial);
		}
	}
}
