namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies the different forms of signature.
	/// </summary>
	/// <remarks>The list below is sorted in ascending order from the simplest level to most comprehensive forms of a CMS Advanced Electronic Signature (CAdES) object.</remarks>
	public enum SignatureForm
	{
		/// <summary>
		/// No form; below every other form.
		/// </summary>
		None = -1,
		/// <summary>
		/// There is no time stamping or evidence recording involved.
		/// </summary>
		BasicSignature,
		/// <summary>
		/// Provides evidence that the signer believed the signature was valid. The AdES-BES or AdES-EPES attribute maintains the signer’s wishes about the signature which would otherwise be maintained with the data rather than the signature.
		/// </summary>
		AdvancedSignature,
		/// <summary>
		/// The addition of signed attributes.
		/// </summary>
		AdvancedSignatureWithTime,
		/// <summary>
		/// Provides evidence that a signature is likely to remain verifiable for a significant period of time (long term validation). A signature is not verifiable unless the cryptographic algorithms (CAs) used by either the signer or verifier are not weak by that time. AdES-C and AdES-XL forms meet this requirement through a TSP computing a digest on the root of a Merkle hash tree of all hashes or on a concatenation of all hashes.
		/// </summary>
		AdvancedSignatureWithCompleteValidation,
		/// <summary>
		/// Provides protection against the compromise of the signer’s or verifier’s cryptographic algorithms (CAs). An electronic signature ceases to be valid unless the used cryptographic algorithms remain reliable over time.
		/// </summary>
		ExtendedSignature,
		/// <summary>
		/// Provides evidence that a signature was valid even if the verifier’s cryptographic algorithms have been compromised.
		/// </summary>
		ArchivalSignature,
		/// <summary>
		/// CAdES-T: the same level as <see cref="AdvancedSignatureWithTime"/>.
		/// </summary>
		T = AdvancedSignatureWithTime,
		/// <summary>
		/// CAdES-X Long: the same level as <see cref="AdvancedSignatureWithCompleteValidation"/>.
		/// </summary>
		X_Long = AdvancedSignatureWithCompleteValidation,
		/// <summary>
		/// A plain CMS signature: the same level as <see cref="BasicSignature"/>.
		/// </summary>
		CMS = BasicSignature,
		/// <summary>
		/// A CMS signature that carries a signature timestamp: the same level as <see cref="AdvancedSignatureWithTime"/>.
		/// </summary>
		CMSWithTimestampPlaceholder = AdvancedSignatureWithTime
	}
}
