using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when user tries to re-fund credits after execution of pos
    /// </summary>
    [Serializable]
    public class BuyingAlreadyCanceledException
        : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BuyingAlreadyCanceledException()
        {
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public BuyingAlreadyCanceledException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public BuyingAlreadyCanceledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected BuyingAlreadyCanceledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
