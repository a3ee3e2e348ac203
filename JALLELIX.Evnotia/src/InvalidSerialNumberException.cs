using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when the serial number of Pos is not valid
    /// </summary>
    [Serializable]
    public class InvalidSerialNumberException
        : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public InvalidSerialNumberException()
        {
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public InvalidSerialNumberException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public InvalidSerialNumberException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected InvalidSerialNumberException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
