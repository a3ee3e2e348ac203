using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when user attempts to perform an action on a mobile number when not allowed to do so
    /// </summary>
    [Serializable]
    public class MobileNumberAccessDeniedException
        : Exception
    {
        /// <summary>
        /// Without a message, Message falls back to the default text of Exception.
        /// </summary>
        public MobileNumberAccessDeniedException()
        {
        }

        public MobileNumberAccessDeniedException(string message)
            : base(message)
        {
        }

        public MobileNumberAccessDeniedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Nothing beyond the base Exception state is serialized, so no GetObjectData override is
        /// needed.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected MobileNumberAccessDeniedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
