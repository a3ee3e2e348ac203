/*
 * Two serializable result holders returned with an ErrorCodes value: one carrying raw bytes, the
 * other a credit balance with its dates.
 */
using System;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// An unset ErrorCode stays at 0, which is ErrorCodes.Unknown, so callers see Unknown rather
    /// than OK unless a code is assigned.
    /// </summary>
    [Serializable]
    public class RatifyResult
    {
        private ErrorCodes errorCode;

        public ErrorCodes ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
        private byte[] data;

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    /// <summary>
    /// Same credit fields as CreditState, but with setters, so it can be filled step by step.
    /// </summary>
    [Serializable]
    public class CreditResult
    {

        private ErrorCodes errorCode;
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public ErrorCodes ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
        
        private int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        private DateTime? expiredAt;
        public DateTime? ExpiredAt
        {
            get { return expiredAt; }
            set { expiredAt = value; }
        }

        private DateTime? lastLoadingDate;
        public DateTime? LastLoadingDate
        {
            get { return lastLoadingDate; }
            set { lastLoadingDate = value; }
        }

    }
}
