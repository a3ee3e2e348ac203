namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies a cryptographic algorithm that uses a shared secret key with a hash function.
	/// </summary>
	public interface IMacAlgorithm : IDigestAlgorithm
	{
		/// <summary>
		/// Gets or sets the key to use for message authentication code.
		/// </summary>
		byte[] Key { set; get; }
	}
}
