using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when an member already exists
    /// </summary>
    [Serializable]
    public class MemberAlreadyExistsException
        : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MemberAlreadyExistsException()
        {
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public MemberAlreadyExistsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public MemberAlreadyExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected MemberAlreadyExistsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
