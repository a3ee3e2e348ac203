/*
 * Defines the exception type for the script debugger, with the three usual message and
 * inner-exception constructors plus the protected serialization constructor that lets instances be
 * serialized and restored.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace JALLELIX.Xml.Scripting.Debugger
{
    [Serializable()]
    public class DebugException: Exception
    {
        public DebugException(): base () {}
        public DebugException(string message): base(message) { }
        public DebugException(string message, Exception innerException) : base (message,innerException) { }
        /// <summary>
        /// The link demand requires any direct caller of this deserialization constructor to hold
        /// serialization-formatter permission.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter )]
        protected DebugException( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
    }
}
