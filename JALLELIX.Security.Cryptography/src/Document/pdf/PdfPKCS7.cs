using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.Document.pdf
{
	/// <summary>
	/// The PKCS#7 signature of a PDF signature field, read through <see cref="CMSSignedData"/>.
	/// </summary>
	/// <remarks>
	/// The reader of the PDF gives the /Contents bytes of the signature dictionary, sets
	/// <see cref="Reason"/>, <see cref="Location"/> and, when the signature has no signing time,
	/// <see cref="SignDate"/> from the dictionary, and gives the signed byte ranges through
	/// <see cref="CMSSignedData.SetDataSource"/> of <see cref="SignedData"/>.
	/// </remarks>
	public class PdfPKCS7
	{
		private CMSSignedData signedData;
		private string reason;
		private string location;
		private DateTime signDate;

		/// <summary>
		/// Loads the signature from the /Contents bytes; the zero padding after the DER object is
		/// ignored.
		/// </summary>
		/// <param name="contents">The DER encoded PKCS#7 signed data.</param>
		public PdfPKCS7(byte[] contents)
		{
			if (contents == null)
				throw new ArgumentNullException("contents");

			Asn1Object obj;
			using (Asn1InputStream input = new Asn1InputStream(contents))
			{
				obj = input.ReadObject();
			}

			signedData = new CMSSignedData();
			signedData.Load(ContentInfo.GetInstance(obj));

			if (signedData.SignatureCount > 0 && signedData[0].SigningTime.HasValue)
				signDate = signedData[0].SigningTime.Value;
		}

		/// <summary>
		/// Gets the signed data.
		/// </summary>
		public CMSSignedData SignedData
		{
			get { return signedData; }
		}

		/// <summary>
		/// Gets the certificate of the first signer carried in the signature, or null.
		/// </summary>
		public X509Certificate SigningCertificate
		{
			get
			{
				if (signedData.SignatureCount == 0)
					return null;

				return signedData[0].GetIncludedSignerCertificate();
			}
		}

		/// <summary>
		/// Gets or sets the signing reason.
		/// </summary>
		public string Reason
		{
			get { return reason; }
			set { reason = value; }
		}

		/// <summary>
		/// Gets or sets the signing location.
		/// </summary>
		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		/// <summary>
		/// Gets or sets the signing date: the signing time of the first signer when it has one.
		/// </summary>
		public DateTime SignDate
		{
			get { return signDate; }
			set { signDate = value; }
		}

		/// <summary>
		/// Verifies the first signer as a basic signature whose chain ends in the signature's own
		/// certificates or the given trusted ones. Failures of the certificates are thrown as the
		/// <see cref="CryptographyException"/> of their kind.
		/// </summary>
		/// <param name="trustedCertificates">The trusted certificates.</param>
		/// <returns>True when the signature is valid.</returns>
		public bool Verify(X509CertificateCollectionStore trustedCertificates)
		{
			if (signedData.SignatureCount == 0)
				return false;

			VerificationOptions options = new VerificationOptions();
			options.Form = SignatureForm.BasicSignature;
			if (trustedCertificates != null)
				options.TrustedCertificates.AddRange(trustedCertificates);

			return signedData[0].Verify(options) == SignatureValidity.Valid;
		}
	}
}
