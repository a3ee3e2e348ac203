using System.IO;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// A stream source over a byte array held in memory.
	/// </summary>
	public class BufferSource : IStreamSource
	{
		private byte[] buffer;

		/// <summary>
		/// Initializes a new instance of the <see cref="BufferSource"/> class.
		/// </summary>
		/// <param name="buffer">The data; it is not copied.</param>
		public BufferSource(byte[] buffer)
		{
			this.buffer = buffer;
		}

		/// <summary>
		/// Creates a new read-only stream over the data.
		/// </summary>
		public Stream CreateNewStream()
		{
			return new MemoryStream(buffer, false);
		}

		/// <summary>
		/// Computes the digest of the data with the algorithm of the given object identifier.
		/// </summary>
		public byte[] GetDigest(string digestOid)
		{
			return DigestFactory.CreateDigest(digestOid).ComputeDigest(buffer);
		}
	}
}
