using System.IO;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies a stream source.
	/// </summary>
	public interface IStreamSource
	{
		/// <summary>
		/// Creates a new seekable stream instance.
		/// </summary>
		Stream CreateNewStream();
		/// <summary>
		/// Computes the digest value for the contents of this instance.
		/// </summary>
		/// <param name="digestOid">The digest id. 
		/// By default the method includes the following digest values: MD5, RIPEMD-160, SHA-1, SHA-256, SHA-512, SHA-384, GOST3411.</param>
		byte[] GetDigest(string digestOid);
	}
}
