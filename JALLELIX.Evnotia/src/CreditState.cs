/*
 * Read-only snapshot of a credit balance with its expiry and last loading time. The constructor
 * fixes the values and only getters are exposed.
 */
using System;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Stores member's "Credit" information.
    /// </summary>
    [Serializable]
    public class CreditState
    {
        /// <summary>
        /// Leaves Count at 0 and both dates null; with no setters they stay that way.
        /// </summary>
        public CreditState() { }
        public CreditState(int count, DateTime? expiredAt, DateTime? lastLoadingDate)
        {
            this.count = count;
            this.expiredAt = expiredAt;
            this.lastLoadingDate = lastLoadingDate;
        }
        private int count;
        public int Count
        {
            get { return count; }
        }

        private DateTime? expiredAt;
        public DateTime? ExpiredAt
        {
            get { return expiredAt; }
        }

        private DateTime? lastLoadingDate;
        public DateTime? LastLoadingDate
        {
            get { return lastLoadingDate; }
        }
    }
}
