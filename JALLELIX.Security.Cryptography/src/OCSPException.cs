using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when an OCSP response cannot be obtained or read.
	/// </summary>
	[Serializable]
	public class OCSPException : CryptographyException
	{
		public OCSPException()
		{
		}

		public OCSPException(string message)
			: base(message)
		{
		}

		public OCSPException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected OCSPException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
