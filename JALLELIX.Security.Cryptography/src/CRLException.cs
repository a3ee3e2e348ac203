using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a certificate revocation list cannot be obtained or read.
	/// </summary>
	[Serializable]
	public class CRLException : CryptographyException
	{
		public CRLException()
		{
		}

		public CRLException(string message)
			: base(message)
		{
		}

		public CRLException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CRLException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
