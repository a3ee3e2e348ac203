namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies the option for including certificates in the encoded signature.
	/// </summary>
	public enum CertificateIncludeOption
	{
		/// <summary>
		/// Include only the end certificate.
		/// </summary>
		EndCertOnly,
		/// <summary>
		/// Include only the end certificate: the same as <see cref="EndCertOnly"/>.
		/// </summary>
		EndEntityOnly = EndCertOnly,
		/// <summary>
		/// Include all the certificates in the signer chain but the end certificate. 
		/// Root certificate can also be included if specified in the list of certificates.
		/// </summary>
		RootExcluded,
		/// <summary>
		/// Include the chain of this signer.
		/// Do not include the certificates of the other signers even the certificates are specified.
		/// </summary>
		Chain,
		/// <summary>
		/// No certificate to include.
		/// </summary>
		None
	}
}
