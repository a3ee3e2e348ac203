using System.IO;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies a cryptographic algorithm for computing digest values.
	/// </summary>
	public interface IDigestAlgorithm
	{
		/// <summary>
		/// Gets the size, in bits, of the digest value.
		/// </summary>
		int HashSize { get; }

		/// <summary>
		/// Initializes an implementation of the digest.
		/// </summary>
		void Reset();
		/// <summary>
		/// Performs a partial hash computation.
		/// </summary>
		/// <param name="input">The input to compute the hash code for.</param>
		/// <param name="inputOffset">The offset into the byte array from which to begin using data.</param>
		/// <param name="length">The number of bytes in the byte array to use as data.</param>
		void TransformBlock(byte[] input, int inputOffset, int length);
		/// <summary>
		/// Performs a final hash computation.
		/// </summary>
		/// <param name="input">The input to compute the hash code for.</param>
		/// <param name="inputOffset">The offset into the byte array from which to begin using data.</param>
		/// <param name="length">The number of bytes in the byte array to use as data.</param>
		/// <returns>Returns the computed hash code.</returns>
		byte[] TransformFinal(byte[] input, int inputOffset, int length);

		/// <summary>
		/// Computes the hash value for the specified input stream.
		/// </summary>
		/// <param name="inputStream">The input stream.</param>
		byte[] ComputeDigest(Stream inputStream);
		/// <summary>
		/// Computes the hash value for the specified byte array.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		byte[] ComputeDigest(byte[] bytes);
	}
}
