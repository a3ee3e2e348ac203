using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a timestamp server refuses a request or a timestamp does not validate.
	/// </summary>
	[Serializable]
	public class TimestampException : CryptographyException
	{
		public TimestampException()
		{
		}

		public TimestampException(string message)
			: base(message)
		{
		}

		public TimestampException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected TimestampException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
