using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JALLELIX
{
	/// <summary>
	/// SHA-1 helpers. The string forms are Base64 of the digest.
	/// </summary>
	public static class HashingHelper
	{
		/// <summary>Object identifier of the SHA-1 algorithm.</summary>
		public const string SHA1OID = "1.3.14.3.2.26";

		/// <summary>Returns the Base64 SHA-1 digest of the UTF-8 bytes of <paramref name="value"/>.</summary>
		public static string SHA1AsString(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			return SHA1AsString(Encoding.UTF8.GetBytes(value));
		}

		/// <summary>Returns the Base64 SHA-1 digest of <paramref name="data"/>.</summary>
		public static string SHA1AsString(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			using (SHA1 sha1 = SHA1.Create())
			{
				return Convert.ToBase64String(sha1.ComputeHash(data));
			}
		}

		/// <summary>Returns the SHA-1 digest of the file at <paramref name="path"/>.</summary>
		public static byte[] SHA1FromFile(string path)
		{
			using (FileStream stream = File.OpenRead(path))
			using (SHA1 sha1 = SHA1.Create())
			{
				return sha1.ComputeHash(stream);
			}
		}
	}
}
