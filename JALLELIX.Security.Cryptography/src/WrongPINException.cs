using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when the PIN given for a private key is wrong.
	/// </summary>
	[Serializable]
	public class WrongPINException : CryptographyException
	{
		public WrongPINException()
		{
		}

		public WrongPINException(string message)
			: base(message)
		{
		}

		public WrongPINException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected WrongPINException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
