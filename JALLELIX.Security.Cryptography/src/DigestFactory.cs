using System;
using System.Security.Cryptography;

using JALLELIX.Security.Cryptography.Providers.Internal;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Creates digest algorithms from their object identifiers or XML-DSig algorithm URIs.
	/// </summary>
	public static class DigestFactory
	{
		/// <summary>
		/// Creates the digest algorithm named by an object identifier (e.g. "1.3.14.3.2.26") or by
		/// an XML-DSig URI (e.g. "http://www.w3.org/2000/09/xmldsig#sha1"); an XML-DSig signature method
		/// URI gives the digest it signs with.
		/// </summary>
		/// <exception cref="NotSupportedException">The algorithm is not known.</exception>
		public static IDigestAlgorithm CreateDigest(string algorithm)
		{
			switch (algorithm)
			{
				case "1.2.840.113549.2.5":
				case "http://www.w3.org/2001/04/xmldsig-more#md5":
					return new HashAlgoritmWrapper(MD5.Create());
				case "1.3.14.3.2.26":
				case "http://www.w3.org/2000/09/xmldsig#sha1":
				case "http://www.w3.org/2000/09/xmldsig#rsa-sha1":
				case "http://www.w3.org/2000/09/xmldsig#dsa-sha1":
					return new HashAlgoritmWrapper(SHA1.Create());
				case "2.16.840.1.101.3.4.2.1":
				case "http://www.w3.org/2001/04/xmlenc#sha256":
				case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256":
					return new HashAlgoritmWrapper(SHA256.Create());
				case "2.16.840.1.101.3.4.2.2":
				case "http://www.w3.org/2001/04/xmldsig-more#sha384":
				case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha384":
					return new HashAlgoritmWrapper(SHA384.Create());
				case "2.16.840.1.101.3.4.2.3":
				case "http://www.w3.org/2001/04/xmlenc#sha512":
				case "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512":
					return new HashAlgoritmWrapper(SHA512.Create());
				case "1.3.36.3.2.1":
				case "http://www.w3.org/2001/04/xmlenc#ripemd160":
					return new HashAlgoritmWrapper(RIPEMD160.Create());
				default:
					throw new NotSupportedException(string.Format(LocalizedStrings.UnknownHashAlgorithm, algorithm));
			}
		}

		/// <summary>
		/// Creates the HMAC over the digest named by its object identifier (e.g. "1.3.14.3.2.26").
		/// </summary>
		/// <exception cref="NotSupportedException">The algorithm is not known.</exception>
		public static IMacAlgorithm CreateKeyedDigest(string algorithm)
		{
			switch (algorithm)
			{
				case "1.3.14.3.2.26":
					return new Providers.Internal.KeyedHashAlgorithm(new HMACSHA1());
				case "2.16.840.1.101.3.4.2.1":
					return new Providers.Internal.KeyedHashAlgorithm(new HMACSHA256());
				case "2.16.840.1.101.3.4.2.2":
					return new Providers.Internal.KeyedHashAlgorithm(new HMACSHA384());
				case "2.16.840.1.101.3.4.2.3":
					return new Providers.Internal.KeyedHashAlgorithm(new HMACSHA512());
				default:
					throw new NotSupportedException(string.Format(LocalizedStrings.UnknownHashAlgorithm, algorithm));
			}
		}
	}
}
