/*
 * Record kept for each transaction, pairing a signing request and its response with the content
 * data, the content hash and the creation time.
 */
using System;

namespace JALLELIX.Security.Cryptography.Mobile
{
    [Serializable]
    class Message
    {
        public DateTime CreateDate;
        public byte[] ContentData;
        public byte[] ContentHash;
        
        public SignatureRequest Request;
        public SignatureResponse Response;
    }
}
