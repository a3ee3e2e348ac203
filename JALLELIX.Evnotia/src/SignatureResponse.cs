/*
 * Result of a signing request: a status and transaction ID plus, depending on the constructor, a
 * signature or a certificate thumbprint. Every public constructor chains into one private
 * constructor, and only Thumbprint can change afterwards.
 */
using System;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Encapsulates response for signing a hash value with transaction ID
    /// </summary>
    [Serializable]
    public class SignatureResponse
    {
        public SignatureResponse(SignatureStatus status, Guid transactionId)
            : this(status, (Guid?)transactionId, (byte[])null)
        {
        }

        public SignatureResponse(SignatureStatus status, Guid transactionId, string thumbprint)
            : this(status, (Guid?)transactionId, (byte[])null)
        {
            this.thumbprint = thumbprint;
        }

        /// <summary>
        /// The (Guid?) cast routes this call to the private overload; without it, the call would
        /// resolve back to this same constructor. In the other two, the (byte[]) cast on null
        /// avoids ambiguity with the string overload.
        /// </summary>
        public SignatureResponse(SignatureStatus status, Guid transactionId, byte[] signature)
            : this(status, (Guid?)transactionId, signature)
        {
        }

        private SignatureResponse(SignatureStatus status, Guid? transactionId, byte[] signature)
        {
            this.status = status;
            this.transactionId = transactionId;
            this.signature = signature;
        }

        private SignatureStatus status;
        public SignatureStatus Status
        {
            get { return status; }
        }

        private string thumbprint;
        public string Thumbprint
        {
            get { return thumbprint; }
            set { thumbprint = value; }
        }

        private Guid? transactionId;
        public Guid? TransactionID
        {
            get { return transactionId; }
        }

        private byte[] signature;
        public byte[] Signature
        {
            get { return signature; }
        }
    }
}
