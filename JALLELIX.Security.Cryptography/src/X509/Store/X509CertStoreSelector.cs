using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A set of criteria to find certificates; only the criteria that are set are checked.
	/// </summary>
	public class X509CertStoreSelector
	{
		private X509Certificate certificate;
		private X509Name issuer;
		private X509Name subject;
		private DerInteger serialNumber;
		private byte[] subjectKeyIdentifier;

		/// <summary>
		/// Gets or sets the certificate to match exactly.
		/// </summary>
		public X509Certificate Certificate
		{
			get { return certificate; }
			set { certificate = value; }
		}

		/// <summary>
		/// Gets or sets the issuer name.
		/// </summary>
		public X509Name Issuer
		{
			get { return issuer; }
			set { issuer = value; }
		}

		/// <summary>
		/// Gets the issuer name as a string, or null.
		/// </summary>
		public string IssuerAsString
		{
			get { return issuer == null ? null : issuer.ToString(); }
		}

		/// <summary>
		/// Gets or sets the subject name.
		/// </summary>
		public X509Name Subject
		{
			get { return subject; }
			set { subject = value; }
		}

		/// <summary>
		/// Gets or sets the serial number.
		/// </summary>
		public DerInteger SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		/// <summary>
		/// Gets or sets the subject key identifier (the key identifier octets).
		/// </summary>
		public byte[] SubjectKeyIdentifier
		{
			get { return subjectKeyIdentifier; }
			set { subjectKeyIdentifier = value; }
		}

		/// <summary>
		/// Determines whether the certificate meets every criterion that is set.
		/// </summary>
		public virtual bool Match(X509Certificate candidate)
		{
			if (candidate == null)
				return false;

			if (certificate != null && !certificate.Equals(candidate))
				return false;

			if (issuer != null && !issuer.Equivalent(candidate.IssuerDN))
				return false;

			if (subject != null && !subject.Equivalent(candidate.SubjectDN))
				return false;

			if (serialNumber != null && !serialNumber.Equals(candidate.SerialNumber))
				return false;

			if (subjectKeyIdentifier != null)
			{
				Asn1OctetString value = candidate.GetExtensionValue(X509Extensions.SubjectKeyIdentifier);
				if (value == null)
					return false;

				byte[] keyId = Asn1OctetString.GetInstance(Asn1Object.FromByteArray(value.GetOctets())).GetOctets();
				if (!BufferHelper.CompareArray(keyId, subjectKeyIdentifier))
					return false;
			}

			return true;
		}
	}
}
