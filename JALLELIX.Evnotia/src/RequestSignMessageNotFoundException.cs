/*
 * Declares a serializable exception with no fields of its own; every constructor passes its
 * arguments straight to the base Exception.
 */
using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when request sign message is not found
    /// </summary>
    [Serializable]
    public class RequestSignMessageNotFoundException
        : Exception
    {
        public RequestSignMessageNotFoundException()
        {
        }

        public RequestSignMessageNotFoundException(string message)
            : base(message)
        {
        }

        public RequestSignMessageNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used during deserialization; the LinkDemand requires the immediate caller to hold
        /// serialization formatter permission, and only base state is restored since the class adds
        /// none.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected RequestSignMessageNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
