using System;
using System.Net;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509
{
	/// <summary>
	/// Represents an X.509 certificate revocation list.
	/// </summary>
	public class X509Crl
	{
		private CertificateList certificateList;

		/// <summary>
		/// Initializes a new instance of the <see cref="X509Crl"/> class.
		/// </summary>
		public X509Crl(CertificateList certificateList)
		{
			if (certificateList == null)
				throw new ArgumentNullException("certificateList");

			this.certificateList = certificateList;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="X509Crl"/> class from its DER encoding.
		/// </summary>
		public X509Crl(byte[] rawData)
			: this(CertificateList.GetInstance(Asn1Object.FromByteArray(rawData)))
		{
		}

		/// <summary>
		/// Gets the certificate list structure.
		/// </summary>
		public CertificateList CertificateList
		{
			get { return certificateList; }
		}

		/// <summary>
		/// Gets the issuer name.
		/// </summary>
		public X509Name IssuerDN
		{
			get { return certificateList.Issuer; }
		}

		/// <summary>
		/// Gets the issue time (UTC).
		/// </summary>
		public DateTime ThisUpdate
		{
			get { return certificateList.ThisUpdate.ToDateTime(); }
		}

		/// <summary>
		/// Gets the time of the next update (UTC), if given.
		/// </summary>
		public DateTime? NextUpdate
		{
			get { return certificateList.NextUpdate == null ? (DateTime?)null : certificateList.NextUpdate.ToDateTime(); }
		}

		/// <summary>
		/// Returns the DER encoding of the list.
		/// </summary>
		public byte[] GetEncoded()
		{
			return certificateList.GetDerEncoded();
		}

		/// <summary>
		/// Returns the value of the extension with the given id, or null.
		/// </summary>
		public Asn1OctetString GetExtensionValue(DerObjectIdentifier oid)
		{
			X509Extensions extensions = certificateList.TbsCertList.Extensions;
			if (extensions == null)
				return null;

			X509Extension extension = extensions.GetExtension(oid);
			return extension == null ? null : extension.Value;
		}

		/// <summary>
		/// Determines whether the certificate is listed as revoked at the given time; with no time,
		/// whether it is listed at all.
		/// </summary>
		public bool IsRevoked(X509Certificate certificate, DateTime? time)
		{
			if (!certificate.IssuerDN.Equivalent(IssuerDN))
				return false;

			foreach (CrlEntry entry in certificateList.GetRevokedCertificateEnumeration())
			{
				if (entry.UserCertificate.Equals(certificate.SerialNumber))
				{
					return time == null || entry.RevocationDate.ToDateTime() <= time.Value;
				}
			}

			return false;
		}

		/// <summary>
		/// Verifies the signature of the list with the public key of its issuer.
		/// </summary>
		public bool Verify(ICryptoAlgorithm publicKey)
		{
			string digestOid = X509Certificate.GetDigestOid(certificateList.SignatureAlgorithm.Algorithm.Id);
			return publicKey.VerifyData(certificateList.TbsCertList.GetDerEncoded(), digestOid, certificateList.Signature.GetBytes());
		}

		/// <summary>
		/// Downloads the CRL from the first HTTP(S) url of the certificate's CRL
		/// distribution points that answers.
		/// </summary>
		/// <exception cref="CRLException">The certificate names no distribution point, or none answered.</exception>
		public static X509Crl Download(X509Certificate certificate)
		{
			X509Extension extension = certificate.GetExtension(X509Extensions.CrlDistributionPoints);
			if (extension == null)
				throw new CRLException(LocalizedStrings.CRLNotFound);

			Exception lastError = null;
			CrlDistPoint distPoints = CrlDistPoint.GetInstance(Asn1Object.FromByteArray(extension.Value.GetOctets()));
			foreach (DistributionPoint point in distPoints.GetDistributionPoints())
			{
				if (point.DistributionPointName == null || point.DistributionPointName.PointType != DistributionPointName.FullName)
					continue;

				foreach (GeneralName name in GeneralNames.GetInstance(point.DistributionPointName.Name).GetNames())
				{
					if (name.TagNo != GeneralName.UniformResourceIdentifier)
						continue;

					string url = DerIA5String.GetInstance(name.Name).GetString();
					if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
						continue;

					try
					{
						using (WebClient client = new WebClient())
						{
							return new X509Crl(client.DownloadData(url));
						}
					}
					catch (WebException ex)
					{
						lastError = ex;
					}
				}
			}

			throw new CRLException(LocalizedStrings.CRLNotFound, lastError);
		}
	}
}
