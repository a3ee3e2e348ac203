using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a signature does not validate.
	/// </summary>
	[Serializable]
	public class SignatureValidationException : CryptographyException
	{
		public SignatureValidationException()
		{
		}

		public SignatureValidationException(string message)
			: base(message)
		{
		}

		public SignatureValidationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected SignatureValidationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
