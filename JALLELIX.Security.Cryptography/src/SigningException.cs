using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a signature cannot be created.
	/// </summary>
	[Serializable]
	public class SigningException : CryptographyException
	{
		public SigningException()
		{
		}

		public SigningException(string message)
			: base(message)
		{
		}

		public SigningException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SigningException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
