namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies the signature validity.
	/// </summary>
	public enum SignatureValidity
	{
		/// <summary>
		/// The signature is valid.
		/// </summary>
		Valid,
		/// <summary>
		/// The signature is invalid.
		/// </summary>
		Invalid
	}
}
