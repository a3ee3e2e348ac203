using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when a certificate is revoked or its status is unknown.
	/// </summary>
	[Serializable]
	public class CertificateRevokedException : CertificateException
	{
		public CertificateRevokedException()
		{
		}

		public CertificateRevokedException(string message)
			: base(message)
		{
		}

		public CertificateRevokedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CertificateRevokedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
