namespace JALLELIX
{
    /// <summary>Date/Time unit types.</summary>
    public enum TimeUnit
    {
        /// <summary>No unit</summary>
        None = 0,
        /// <summary>Seconds</summary>
        Second = 1,
        /// <summary>Minutes</summary>
        Minute = 2,
        /// <summary>Hours</summary>
        Hour = 3,
        /// <summary>Days</summary>
        Day = 4,
        /// <summary>Weeks</summary>
        Week = 5,
        /// <summary>Months</summary>
        Month = 6,
        /// <summary>Years</summary>
        Year = 7
    }

}
