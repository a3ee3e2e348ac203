using System;
using System.Runtime.Serialization;

namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// The exception that is thrown when the signed content is needed but no data source is set.
	/// </summary>
	[Serializable]
	public class DataSourceNotSetException : CryptographyException
	{
		public DataSourceNotSetException()
		{
		}

		public DataSourceNotSetException(string message)
			: base(message)
		{
		}

		public DataSourceNotSetException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected DataSourceNotSetException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
