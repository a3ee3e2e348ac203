using System;

namespace JALLELIX
{
    /// <summary>
    /// Defines a date related range.
    /// </summary>
    [Serializable]
    public class DateRange
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public DateRange(DateTime? startDate, DateTime? endDate)
        {
            // Either end may be null, which leaves that side of the range without a limit.
            this.startDate = startDate;
            this.endDate = endDate;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public DateRange(DateTime day)
        {
            this.startDate = day.Date;
            // The range covers the whole day: it starts at midnight and ends at the next midnight.
            // For example, 5 March 14:30 gives 5 March 00:00 to 6 March 00:00.
            this.endDate = day.Date.AddHours(24);
        }
        #endregion

        #region Public properties

        private DateTime? startDate;
        /// <summary>
        /// Range start date.
        /// </summary>
        public DateTime? StartDate 
        {
            get { return startDate; }
            set { startDate = value; }
        }

        private DateTime? endDate;
        /// <summary>
        /// Range end date.
        /// </summary>
        public DateTime? EndDate 
        {
            get { return endDate; }
            set { endDate = value; }
        }

        #endregion
    }
}
