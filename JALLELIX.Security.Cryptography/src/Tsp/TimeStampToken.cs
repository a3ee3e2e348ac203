using System;
using System.IO;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Tsp
{
	/// <summary>
	/// An RFC 3161 timestamp token: CMS signed data whose content is a TSTInfo, signed by the
	/// timestamp authority.
	/// </summary>
	public class TimeStampToken
	{
		#region Members

		private CMSSignedData signedData;
		private TimeStampTokenInfo timeStampInfo;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TimeStampToken"/> class.
		/// </summary>
		/// <param name="signedData">The signed data holding the TSTInfo.</param>
		public TimeStampToken(CMSSignedData signedData)
		{
			if (signedData == null)
				throw new ArgumentNullException("signedData");

			this.signedData = signedData;
			using (Stream stream = signedData.Content.Source.CreateNewStream())
			{
				timeStampInfo = new TimeStampTokenInfo(TstInfo.GetInstance(Asn1Object.FromStream(stream)));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the signed data of this token.
		/// </summary>
		public CMSSignedData SignedData
		{
			get { return signedData; }
		}

		/// <summary>
		/// Gets the TSTInfo of this token.
		/// </summary>
		public TimeStampTokenInfo TimeStampInfo
		{
			get { return timeStampInfo; }
		}

		#endregion

		#region Validate

		/// <summary>
		/// Checks that the authority's certificate is for timestamping (the extended key usage
		/// holds id-kp-timeStamping and is critical, unless
		/// <see cref="VerificationOptions.IgnoreTSPExtendedKeyUsageCriticality"/>), then verifies
		/// the token's signature with the given options.
		/// </summary>
		/// <exception cref="SignatureValidationException">The token is not valid.</exception>
		public void Validate(VerificationOptions options)
		{
			if (options == null)
				throw new ArgumentNullException("options");

			CMSSignature signature = signedData[0];
			X509Certificate tsa = new VerificationContext(options, signedData, signature.SignerIdentifier).SigningCertificate;
			if (tsa == null)
				throw new SignatureValidationException(LocalizedStrings.SignerCertificateNotFound);

			X509Extension usage = tsa.GetExtension(X509Extensions.ExtendedKeyUsage);
			if (usage == null
				|| !ExtendedKeyUsage.GetInstance(X509Extension.ConvertValueToObject(usage)).HasKeyPurposeId(KeyPurposeID.IdKPTimeStamping)
				|| (!usage.IsCritical && !options.IgnoreTSPExtendedKeyUsageCriticality))
				throw new SignatureValidationException(LocalizedStrings.InvalidTimestampCertificate);

			if (signature.Verify(options) != SignatureValidity.Valid)
				throw new SignatureValidationException(LocalizedStrings.InvalidSignatureTimestamp);
		}

		#endregion
	}
}
