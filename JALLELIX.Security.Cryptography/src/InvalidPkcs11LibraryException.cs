using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a PKCS#11 library cannot be loaded or used.
	/// </summary>
	[Serializable]
	public class InvalidPkcs11LibraryException : CryptographyException
	{
		public InvalidPkcs11LibraryException()
		{
		}

		public InvalidPkcs11LibraryException(string message)
			: base(message)
		{
		}

		public InvalidPkcs11LibraryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InvalidPkcs11LibraryException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
