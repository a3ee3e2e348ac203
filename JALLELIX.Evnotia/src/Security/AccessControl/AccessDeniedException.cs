namespace JALLELIX.Security.AccessControl
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	/// <summary>
	/// Exception thrown when the caller lacks the permission an operation needs
	/// </summary>
	[SerializableAttribute]
	public class AccessDeniedException : Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public AccessDeniedException()
		{
		}

		/// <summary>
		/// Initializes with exception message
		/// </summary>
		/// <param name="message"></param>
		public AccessDeniedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes with exception message and inner exception
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public AccessDeniedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes with serialized Info
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
		protected AccessDeniedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
