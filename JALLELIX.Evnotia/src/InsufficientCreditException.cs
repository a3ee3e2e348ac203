using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when a member has insufficient credits for a transaction
    /// </summary>
    [Serializable]
    public class InsufficientCreditException
        : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public InsufficientCreditException()
        {
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public InsufficientCreditException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public InsufficientCreditException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected InsufficientCreditException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
