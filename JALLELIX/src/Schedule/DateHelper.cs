/*
 * Calendar helpers for the recurrence patterns: stepping forward or backward to the nearest
 * weekday, weekend day or given day of week, finding the nth or last such day in a month, and
 * moving to the 1st of a later month. Each public stepping overload forwards to a private walker
 * with direction +1 or -1. Saturday and Sunday are weekend days and the other five are weekdays.
 * Stepping only uses AddDays, so the time of day is kept.
 */
using System;

namespace JALLELIX.Schedule
{
	internal static class DateHelper
	{
		public static DateTime GetNextWeekday(DateTime date)
		{
			return GetNextWeekday(date, false, 1);
		}

		public static DateTime GetNextWeekday(DateTime date, bool includingGivenDate)
		{
			return GetNextWeekday(date, includingGivenDate, 1);
		}

		public static DateTime GetPreviousWeekday(DateTime date)
		{
			return GetNextWeekday(date, false, -1);
		}

		public static DateTime GetPreviousWeekday(DateTime date, bool includingGivenDate)
		{
			return GetNextWeekday(date, includingGivenDate, -1);
		}

		private static DateTime GetNextWeekday(DateTime date, bool includingGivenDate, int direction)
		{
			// Without includingGivenDate the walk starts one day away: Monday backward passes
			// Sunday and Saturday and returns Friday, while with the flag Monday returns itself.
			if(!includingGivenDate) {
				date = date.AddDays(direction);
			}
			while(!IsWeekday(date)) {
				date = date.AddDays(direction);
			}

			return date;
		}

		public static DateTime GetNextWeekendday(DateTime date)
		{
			return GetNextWeekendday(date, false, 1);
		}

		public static DateTime GetNextWeekendday(DateTime date, bool includingGivenDate)
		{
			return GetNextWeekendday(date, includingGivenDate, 1);
		}

		public static DateTime GetPreviousWeekendday(DateTime date)
		{
			return GetNextWeekendday(date, false, -1);
		}

		public static DateTime GetPreviousWeekendday(DateTime date, bool includingGivenDate)
		{
			return GetNextWeekendday(date, includingGivenDate, -1);
		}

		private static DateTime GetNextWeekendday(DateTime date, bool includingGivenDate, int direction)
		{
			// At most five steps are needed, as from Monday forward to Saturday.
			if(!includingGivenDate) {
				date = date.AddDays(direction);
			}
			while(!IsWeekendDay(date)) {
				date = date.AddDays(direction);
			}

			return date;
		}

		public static DateTime GetNextDayOfWeek(DateTime date, DayOfWeek day)
		{
			return GetNextDayOfWeek(date, day, false, 1);
		}

		public static DateTime GetNextDayOfWeek(DateTime date, DayOfWeek day, bool includingGivenDate)
		{
			return GetNextDayOfWeek(date, day, includingGivenDate, 1);
		}

		public static DateTime GetPreviousDayOfWeek(DateTime date, DayOfWeek day)
		{
			return GetNextDayOfWeek(date, day, false, -1);
		}

		public static DateTime GetPreviousDayOfWeek(DateTime date, DayOfWeek day, bool includingGivenDate)
		{
			return GetNextDayOfWeek(date, day, includingGivenDate, -1);
		}

		private static DateTime GetNextDayOfWeek(DateTime date, DayOfWeek day, bool includingGivenDate, int direction)
		{
			if(!includingGivenDate) {
				date = date.AddDays(direction);
			}
			// Ends within seven steps; without the flag, a date already on day returns the same
			// weekday a week away.
			while(date.DayOfWeek != day) {
				date = date.AddDays(direction);
			}

			return date;
		}


		public static DateTime GetDayOfMonth(int year, int month, DateSequence sequence, DayType dayType)
		{
			// Works at midnight on the 1st, and callers add the time of day; a sequence not listed
			// in the switch returns the 1st.
			DateTime tmpDate = new DateTime(year, month, 1);
			switch(sequence) {
				case DateSequence.First:
				case DateSequence.Second:
				case DateSequence.Third:
				case DateSequence.Fourth:
					// Assumes the First..Fourth members have the values 1..4. For Day, ordinal - 1
					// days are added to the 1st.
					int ordinal = (int) sequence;
					if(dayType == DayType.Day) {
						tmpDate = tmpDate.AddDays(ordinal - 1);
					}
					else if(dayType == DayType.WeekDay) {
						for(int i = 0; i < ordinal; ++i) { 
							// Only the first pass may return the 1st itself; later passes move
							// past the previous match. In a month starting on a Saturday, Second
							// gives Monday 3rd on the first pass, then Tuesday 4th.
							tmpDate = GetNextWeekday(tmpDate, i == 0);
						}
					}
					else if(dayType == DayType.WeekendDay) {
						for(int i = 0; i < ordinal; ++i) {
							tmpDate = GetNextWeekendday(tmpDate, i == 0);
						}
					}
					else {
						for(int i = 0; i < ordinal; ++i) {
							tmpDate = GetNextDayOfWeek(tmpDate, ConvertToDayOfWeek(dayType), i == 0);
						}
					}
					break;
				case DateSequence.Last:
					// Searches backward from the last day, including it: a month ending on Sunday
					// 31st gives Friday 29th for Last Friday and Sunday 31st for Last WeekendDay.
					tmpDate = new DateTime(year, month, DateTime.DaysInMonth(tmpDate.Year, tmpDate.Month));
					if(dayType == DayType.Day) {
						return tmpDate;
					}
					else if(dayType == DayType.WeekDay) {
						tmpDate = GetPreviousWeekday(tmpDate, true);
					}
					else if(dayType == DayType.WeekendDay) {
						tmpDate = GetPreviousWeekendday(tmpDate, true);
					}
					else {
						tmpDate = GetPreviousDayOfWeek(tmpDate, ConvertToDayOfWeek(dayType), true);
					}
					break;
			}

			return tmpDate;
		}
		
		public static DateTime GetStartOfNextMonth(DateTime date)
		{
			return GetStartOfNextMonth(date, 1);
		}

		public static DateTime GetStartOfNextMonth(DateTime date, int numberOfMotnhsToSkip)
		{
			DateTime monthStart = date.AddMonths(numberOfMotnhsToSkip);
			// AddMonths clamps to the shorter month, then the day is wound back to the 1st. In a
			// non-leap year, 31 January 10:00 plus one month is 28 February 10:00, and minus 27
			// days is 1 February 10:00.
			return monthStart.AddDays(-monthStart.Day + 1);
		}
		
		public static DayOfWeek ConvertToDayOfWeek(DayType dayType)
		{
			switch(dayType) {
				case DayType.Monday:
					return DayOfWeek.Monday;
				case DayType.Tuesday:
					return DayOfWeek.Tuesday;
				case DayType.Wednesday:
					return DayOfWeek.Wednesday;
				case DayType.Thursday:
					return DayOfWeek.Thursday;
				case DayType.Friday:
					return DayOfWeek.Friday;
				case DayType.Saturday:
					return DayOfWeek.Saturday;
				case DayType.Sunday:
					return DayOfWeek.Sunday;
				// Any value that is not one of the seven named days throws; GetDayOfMonth handles
				// Day, WeekDay and WeekendDay itself before calling this.
				default:
					throw new InvalidOperationException("'dayType' parameter is not a day of week!");
			}
		}

		public static bool IsWeekendDay(DateTime date)
		{
			if(date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday) {
				return true;
			}
			else {
				return false;
			}
		}

		public static bool IsWeekday(DateTime date)
		{
			if(date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday) {
				return false;
			}
			else {
				return true;
			}
		}
	}
}
