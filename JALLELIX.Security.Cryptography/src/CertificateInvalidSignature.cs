using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when the signature of a certificate does not verify with its issuer's key.
	/// </summary>
	[Serializable]
	public class CertificateInvalidSignature : CertificateException
	{
		public CertificateInvalidSignature()
		{
		}

		public CertificateInvalidSignature(string message)
			: base(message)
		{
		}

		public CertificateInvalidSignature(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CertificateInvalidSignature(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
