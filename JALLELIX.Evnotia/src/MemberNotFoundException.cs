using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia 
{
    /// <summary>
    /// Exception thrown when an member is not found
    /// </summary>
    [Serializable]
    public class MemberNotFoundException 
        : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MemberNotFoundException()
        {
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public MemberNotFoundException(string message) 
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public MemberNotFoundException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected MemberNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
