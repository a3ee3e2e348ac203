using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a cryptographic operation of this library fails.
	/// </summary>
	[Serializable]
	public class CryptographyException : Exception
	{
		public CryptographyException()
		{
		}

		public CryptographyException(string message)
			: base(message)
		{
		}

		public CryptographyException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CryptographyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
