using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a certificate was expired at the time it was checked for.
	/// </summary>
	[Serializable]
	public class CertificateExpiredException : CertificateException
	{
		public CertificateExpiredException()
		{
		}

		public CertificateExpiredException(string message)
			: base(message)
		{
		}

		public CertificateExpiredException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CertificateExpiredException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
