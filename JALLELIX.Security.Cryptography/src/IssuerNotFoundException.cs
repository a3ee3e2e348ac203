using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when the issuer certificate of a certificate cannot be found.
	/// </summary>
	[Serializable]
	public class IssuerNotFoundException : CertificateException
	{
		public IssuerNotFoundException()
		{
		}

		public IssuerNotFoundException(string message)
			: base(message)
		{
		}

		public IssuerNotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected IssuerNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
