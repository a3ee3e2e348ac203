namespace JALLELIX.Schedule
{
    /// <summary>Provides sequences for a <see cref="T:ScheduleDate" /></summary>
    public enum DateSequence
    {
        /// <summary>First</summary>
        First = 1,
        /// <summary>Second</summary>
        Second = 2,
        /// <summary>Third</summary>
        Third = 3,
        /// <summary>Fourth</summary>
        Fourth = 4,
        /// <summary>Last</summary>
        Last = 0
    }
}
