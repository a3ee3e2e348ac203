using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Exception thrown when an error occurs when executing in credit card POS
    /// </summary>
    [Serializable]
    public class CreditCardException
        : Exception
    {
        /// <summary>
        /// Values are serialized as their int under "Type", so append new members at the end;
        /// reordering changes what stored exceptions decode to.
        /// </summary>
        public enum ErrorTypes
        {
            /// <summary>
            /// None is 0, the field default, so the message constructors leave Type as None.
            /// </summary>
            None,
            ConnectionFailed,
            InvalidCredentials,
            InvalidCurrencyCode,
            InvalidCardNumber,
            CardExpired,
            InvalidExpiresDate,
            InsufficientFunds,
            InvalidCVC
        }

        private ErrorTypes type;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CreditCardException()
        {
        }

        /// <summary>
        /// Passes no message to the base, so for None Message gives the default Exception text.
        /// </summary>
        public CreditCardException(ErrorTypes type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gets the type of the error that occurred
        /// </summary>
        public ErrorTypes Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Gets a message explaining the current error
        /// </summary>
        public override string Message
        {
            get 
            {
                // Only None and values without a case fall through to base.Message; every listed
                // type returns its fixed text.
                switch (this.type)
                {
                    case ErrorTypes.CardExpired:
                        return "The card has expired";

                    case ErrorTypes.ConnectionFailed:
                        return "Connection failed to pos server";

                    case ErrorTypes.InsufficientFunds:
                        return "Not sufficient funds";

                    case ErrorTypes.InvalidCardNumber:
                        return "The card failed compliancy checks";

                    case ErrorTypes.InvalidCredentials:
                        return "Invalid client id or username or password";

                    case ErrorTypes.InvalidCurrencyCode:
                        return "Value for element 'Total' is not valid";

                    case ErrorTypes.InvalidCVC:
                        return "Incorrect CVV";

                    case ErrorTypes.InvalidExpiresDate:
                        return "Expired Card";

                    default:
                        return base.Message;
                }
            }
        }

        /// <summary>
        /// Initializes with exception message
        /// </summary>
        /// <param name="message"></param>
        public CreditCardException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes with exception message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public CreditCardException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes with serialized Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        protected CreditCardException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws SerializationException when "Type" is missing; the key must match
            // the one written in GetObjectData.
            this.type = (ErrorTypes)info.GetInt32("Type");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written as int to match the GetInt32 read in the serialization constructor.
            info.AddValue("Type", (int)this.type);
        }
    }
}
