using System.IO;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Helpers for byte arrays and streams.
	/// </summary>
	public static class BufferHelper
	{
		/// <summary>
		/// Compares two arrays byte by byte. Two null arrays are equal; a null and a non-null
		/// array are not.
		/// </summary>
		public static bool CompareArray(byte[] a, byte[] b)
		{
			if (a == null || b == null)
				return a == b;

			if (a.Length != b.Length)
				return false;

			return CompareArray(a, b, a.Length);
		}

		/// <summary>
		/// Compares the first <paramref name="length"/> bytes of two arrays. Arrays shorter than
		/// the length are not equal.
		/// </summary>
		public static bool CompareArray(byte[] a, byte[] b, int length)
		{
			if (a == null || b == null)
				return a == b;

			if (a.Length < length || b.Length < length)
				return false;

			for (int i = 0; i < length; i++)
				if (a[i] != b[i])
					return false;

			return true;
		}

		/// <summary>
		/// Calculates a hash code over the contents of an array; a null array gives zero.
		/// </summary>
		public static int CalculateHashCode(byte[] data)
		{
			if (data == null)
				return 0;

			int ret = data.Length;
			for (int i = 0; i < data.Length; i++)
				ret = unchecked(ret * 31 + data[i]);

			return ret;
		}

		/// <summary>
		/// Copies the rest of a stream into a new memory stream, positioned at its start.
		/// </summary>
		public static MemoryStream TransferToMemory(Stream stream)
		{
			MemoryStream ret = new MemoryStream();
			stream.CopyTo(ret);
			ret.Position = 0;
			return ret;
		}
	}
}
