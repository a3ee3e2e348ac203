using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when CMS data cannot be read.
	/// </summary>
	[Serializable]
	public class CMSException : CryptographyException
	{
		public CMSException()
		{
		}

		public CMSException(string message)
			: base(message)
		{
		}

		public CMSException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CMSException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
