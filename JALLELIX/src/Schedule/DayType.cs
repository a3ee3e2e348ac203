namespace JALLELIX.Schedule
{
    /// <summary>Provides constants for a <see cref="T:ScheduleDay" /></summary>
    public enum DayType
    {
        /// <summary>(Workday or weekend day)</summary>
        Day = 0,
        /// <summary>Workday</summary>
        WeekDay = 1,
        /// <summary>Weekend day</summary>
        WeekendDay = 2,
        /// <summary>Monday</summary>
        Monday = 3,
        /// <summary>Tuesday</summary>
        Tuesday = 4,
        /// <summary>Wednesday</summary>
        Wednesday = 5,
        /// <summary>Thursday</summary>
        Thursday = 6,
        /// <summary>Friday</summary>
        Friday = 7,
        /// <summary>Saturday</summary>
        Saturday = 8,
        /// <summary>Sunday</summary>
        Sunday = 9,
    }
}
