using System;

namespace JALLELIX.Security.Cryptography.Tsp
{
	/// <summary>
	/// Constants and helpers of the RFC 3161 client.
	/// </summary>
	public static class TspUtil
	{
		/// <summary>The content type of a timestamp request over HTTP.</summary>
		public const string HttpRequestContentType = "application/timestamp-query";

		/// <summary>The content type of a timestamp response over HTTP.</summary>
		public const string HttpResponseContentType = "application/timestamp-reply";

		/// <summary>
		/// Returns the id of the digest algorithm whose digests have the given length in bytes
		/// (MD5, SHA-1, SHA-224, SHA-256, SHA-384, SHA-512).
		/// </summary>
		/// <exception cref="TimestampException">No algorithm has that length.</exception>
		public static string GetDigestAlgNameFromSize(int size)
		{
			switch (size)
			{
				case 16:
					return "1.2.840.113549.2.5";
				case 20:
					return "1.3.14.3.2.26";
				case 28:
					return "2.16.840.1.101.3.4.2.4";
				case 32:
					return "2.16.840.1.101.3.4.2.1";
				case 48:
					return "2.16.840.1.101.3.4.2.2";
				case 64:
					return "2.16.840.1.101.3.4.2.3";
				default:
					throw new TimestampException(string.Format(LocalizedStrings.UnknownHashAlgorithm, size));
			}
		}
	}
}
