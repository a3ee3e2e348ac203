using System.Globalization;
using System.Resources;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The messages of this library, read from LocalizedStrings.resx.
	/// </summary>
	internal static class LocalizedStrings
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("JALLELIX.Security.Cryptography.LocalizedStrings", typeof(LocalizedStrings).Assembly);
				return resourceManager;
			}
		}

		private static string Get(string name)
		{
			return ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
		}

		/// <summary>The archive timestamp of the signature was not found.</summary>
		internal static string ArchivalSignatureTimestampNotFound
		{
			get { return Get("ArchivalSignatureTimestampNotFound"); }
		}

		/// <summary>The certificate revocation list was not found.</summary>
		internal static string CRLNotFound
		{
			get { return Get("CRLNotFound"); }
		}

		/// <summary>The certificate does not have a private key.</summary>
		internal static string CertificateDoesNotHavePrivate
		{
			get { return Get("CertificateDoesNotHavePrivate"); }
		}

		/// <summary>The certificate has expired.</summary>
		internal static string CertificateExpired
		{
			get { return Get("CertificateExpired"); }
		}

		/// <summary>The certificate hash does not match.</summary>
		internal static string CertificateHashDoesNotMatch
		{
			get { return Get("CertificateHashDoesNotMatch"); }
		}

		/// <summary>The signature of the certificate is invalid.</summary>
		internal static string CertificateInvalidSignature
		{
			get { return Get("CertificateInvalidSignature"); }
		}

		/// <summary>The long-term validation data of the certificate was not found.</summary>
		internal static string CertificateLongTermValidationNotFound
		{
			get { return Get("CertificateLongTermValidationNotFound"); }
		}

		/// <summary>The certificate issuer name does not match.</summary>
		internal static string CertificateNameDoesNotMatch
		{
			get { return Get("CertificateNameDoesNotMatch"); }
		}

		/// <summary>The certificate was not found.</summary>
		internal static string CertificateNotFound
		{
			get { return Get("CertificateNotFound"); }
		}

		/// <summary>The certificate is not yet valid.</summary>
		internal static string CertificateNotYetValid
		{
			get { return Get("CertificateNotYetValid"); }
		}

		/// <summary>The certificate is revoked.</summary>
		internal static string CertificateRevoked
		{
			get { return Get("CertificateRevoked"); }
		}

		/// <summary>The certificate serial number does not match.</summary>
		internal static string CertificateSerialNumberDoesNotMatch
		{
			get { return Get("CertificateSerialNumberDoesNotMatch"); }
		}

		/// <summary>The status of the certificate is unknown.</summary>
		internal static string CertificateUnknown
		{
			get { return Get("CertificateUnknown"); }
		}

		/// <summary>The signed content is required for verification.</summary>
		internal static string DataSourceIsRequiredForVerification
		{
			get { return Get("DataSourceIsRequiredForVerification"); }
		}

		/// <summary>The extended timestamp of the signature was not found.</summary>
		internal static string ExtendedSignatureTimestampNotFound
		{
			get { return Get("ExtendedSignatureTimestampNotFound"); }
		}

		/// <summary>C_GetFunctionList was not found in the PKCS#11 library.</summary>
		internal static string GetFunctionListNotFound
		{
			get { return Get("GetFunctionListNotFound"); }
		}

		/// <summary>C_GetFunctionList returned no function list.</summary>
		internal static string GetFunctionListReturnZero
		{
			get { return Get("GetFunctionListReturnZero"); }
		}

		/// <summary>The signature of the certificate revocation list is invalid.</summary>
		internal static string InvalidCRLSignature
		{
			get { return Get("InvalidCRLSignature"); }
		}

		/// <summary>The signature of the OCSP response is invalid.</summary>
		internal static string InvalidOCSPSignature
		{
			get { return Get("InvalidOCSPSignature"); }
		}

		/// <summary>The timestamp authority's certificate is not for timestamping.</summary>
		internal static string InvalidTimestampCertificate
		{
			get { return Get("InvalidTimestampCertificate"); }
		}

		/// <summary>The certificate validation references are invalid.</summary>
		internal static string InvalidCertificateValidationReference
		{
			get { return Get("InvalidCertificateValidationReference"); }
		}

		/// <summary>The certificate validation values are invalid.</summary>
		internal static string InvalidCertificateValidationValue
		{
			get { return Get("InvalidCertificateValidationValue"); }
		}

		/// <summary>The signature timestamp is invalid.</summary>
		internal static string InvalidSignatureTimestamp
		{
			get { return Get("InvalidSignatureTimestamp"); }
		}

		/// <summary>The timestamp server url is invalid.</summary>
		internal static string InvalidTimestampUrl
		{
			get { return Get("InvalidTimestampUrl"); }
		}

		/// <summary>The issuer certificate was not found.</summary>
		internal static string IssuerCertificateNotFound
		{
			get { return Get("IssuerCertificateNotFound"); }
		}

		/// <summary>The library {0} could not be loaded.</summary>
		internal static string LibraryNotLoad
		{
			get { return Get("LibraryNotLoad"); }
		}

		/// <summary>The OCSP response was not found.</summary>
		internal static string OCSPNotFound
		{
			get { return Get("OCSPNotFound"); }
		}

		/// <summary>At least one reference is required.</summary>
		internal static string ReferenceRequired
		{
			get { return Get("ReferenceRequired"); }
		}

		/// <summary>The signature timestamp was not found.</summary>
		internal static string SignatureTimestampNotFound
		{
			get { return Get("SignatureTimestampNotFound"); }
		}

		/// <summary>The signed hash does not match the content.</summary>
		internal static string SignedHashDoesNotMatch
		{
			get { return Get("SignedHashDoesNotMatch"); }
		}

		/// <summary>The signed hash value was not found.</summary>
		internal static string SignedHashValueNotFound
		{
			get { return Get("SignedHashValueNotFound"); }
		}

		/// <summary>The signer certificate was not found.</summary>
		internal static string SignerCertificateNotFound
		{
			get { return Get("SignerCertificateNotFound"); }
		}

		/// <summary>The signing certificate attribute was not found.</summary>
		internal static string SigningCertificateAttributeNotFound
		{
			get { return Get("SigningCertificateAttributeNotFound"); }
		}

		/// <summary>The timestamp server refused the request: {0} ({1}).</summary>
		internal static string TimestampServerError
		{
			get { return Get("TimestampServerError"); }
		}

		/// <summary>Unknown hash algorithm: {0}.</summary>
		internal static string UnknownHashAlgorithm
		{
			get { return Get("UnknownHashAlgorithm"); }
		}
	}
}
