using System;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when user tries to login with a locked account 
    /// due to exceeding the number of retries set for the company
    /// </summary>
    [Serializable]
    public class MemberAcountLockedException
        : Exception
    {
        /// <summary>
        /// Without a message, Message falls back to the default text of Exception.
        /// </summary>
        public MemberAcountLockedException()
        {
        }

        public MemberAcountLockedException(string message)
            : base(message)
        {
        }

        public MemberAcountLockedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The class adds no fields, so the base constructor restores all state.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected MemberAcountLockedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
