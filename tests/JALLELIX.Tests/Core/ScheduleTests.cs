/*
 * Tests that recurrence patterns expand into concrete occurrence times and that a relative date
 * resolves against a given moment. Each case builds a pattern with a start date, a start time of
 * 9:00 and its own recurrence fields. It then calls GetOccurences for a window and compares the
 * whole list, so an extra, missing or misordered occurrence fails the test.
 */
using System;
using System.Globalization;
using JALLELIX.Schedule;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class ScheduleTests
	{
		/// <summary>
		/// Every pattern starts at this time of day, so each expected occurrence carries 9:00.
		/// </summary>
		static readonly TimeSpan Nine = new TimeSpan(9, 0, 0);

		[Fact]
		public void ComputesDailyWeeklyMonthlyAndYearlyOccurences()
		{
			// With RecurEvery 2 from Jan 1 the days are 1, 3 and 5; Jan 7 lies after the window's
			// end on Jan 6.
			DailyRecurrencePattern daily = new DailyRecurrencePattern { StartDate = new DateTime(2024, 1, 1), StartTime = Nine, RecurEvery = 2 };
			Assert.Equal(new[] { new DateTime(2024, 1, 1, 9, 0, 0), new DateTime(2024, 1, 3, 9, 0, 0), new DateTime(2024, 1, 5, 9, 0, 0) },
				daily.GetOccurences(new DateTime(2024, 1, 1), new DateTime(2024, 1, 6), false));

			WeeklyRecurrencePattern weekly = new WeeklyRecurrencePattern { StartDate = new DateTime(2024, 1, 1), StartTime = Nine };
			// A new pattern runs on today's weekday: the test's days replace it.
			weekly.RecurEveryDays.Clear();
			weekly.RecurEveryDays.Add(DayOfWeek.Monday);
			weekly.RecurEveryDays.Add(DayOfWeek.Wednesday);
			// Jan 1, 2024 is a Monday, so the window to Jan 14 holds two Mondays and two
			// Wednesdays; Monday Jan 15 falls outside it.
			Assert.Equal(new[] { new DateTime(2024, 1, 1, 9, 0, 0), new DateTime(2024, 1, 3, 9, 0, 0), new DateTime(2024, 1, 8, 9, 0, 0), new DateTime(2024, 1, 10, 9, 0, 0) },
				weekly.GetOccurences(new DateTime(2024, 1, 1), new DateTime(2024, 1, 14), false));

			// The start date, Jan 10, comes before the 15th, so January's occurrence is kept.
			MonthlyRecurrencePattern monthly = new MonthlyRecurrencePattern { StartDate = new DateTime(2024, 1, 10), StartTime = Nine, RecurEveryDayNumber = 15 };
			Assert.Equal(new[] { new DateTime(2024, 1, 15, 9, 0, 0), new DateTime(2024, 2, 15, 9, 0, 0), new DateTime(2024, 3, 15, 9, 0, 0) },
				monthly.GetOccurences(new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), false));

			YearlyRecurrencePattern yearly = new YearlyRecurrencePattern { StartDate = new DateTime(2024, 1, 1), StartTime = Nine, RecurEveryMonth = Month.February, RecurEveryDayNumber = 29 };
			// Feb 29 exists only in 2024 and 2028 within this window, and the pattern's start date
			// keeps out anything before 2024.
			Assert.Equal(new[] { new DateTime(2024, 2, 29, 9, 0, 0), new DateTime(2028, 2, 29, 9, 0, 0) },
				yearly.GetOccurences(new DateTime(2021, 1, 1), new DateTime(2030, 1, 1), false));
		}

		[Fact]
		public void MonthlyOnDay31FallsOnTheLastDayOfShorterMonths()
		{
			MonthlyRecurrencePattern monthly = new MonthlyRecurrencePattern { StartDate = new DateTime(2024, 1, 10), StartTime = Nine, RecurEveryDayNumber = 31 };
			// Day 31 falls on Feb 29 in the leap year 2024 and on Apr 30; June is outside the
			// window ending Jun 1.
			Assert.Equal(new[] { new DateTime(2024, 1, 31, 9, 0, 0), new DateTime(2024, 2, 29, 9, 0, 0), new DateTime(2024, 3, 31, 9, 0, 0), new DateTime(2024, 4, 30, 9, 0, 0), new DateTime(2024, 5, 31, 9, 0, 0) },
				monthly.GetOccurences(new DateTime(2024, 1, 1), new DateTime(2024, 6, 1), false));
		}

		[Fact]
		public void RelativeDateEndOfHourStaysInTheSameHour()
		{
			// Resolving from 10:15:30 stays in hour 10, at 59:59 with 100 ms, rather than moving
			// to the next hour.
			Assert.Equal(new DateTime(2024, 3, 5, 10, 59, 59, 100),
				RelativeDate.Parse("E.0.Hour", CultureInfo.InvariantCulture).ToDate(new DateTime(2024, 3, 5, 10, 15, 30), CultureInfo.InvariantCulture));
		}

		[Fact]
		public void WeeklyEveryTwoWeeksSkipsAWeekWhenMondayIsListed()
		{
			// Jan 5, 2026 is a Monday, so the weeks in use start Jan 5, Jan 19 and Feb 2; Thursday
			// Feb 5 lies past the window's end on Feb 4.
			WeeklyRecurrencePattern weekly = new WeeklyRecurrencePattern { StartDate = new DateTime(2026, 1, 5), StartTime = Nine, RecurEvery = 2 };
			weekly.RecurEveryDays.Clear();
			weekly.RecurEveryDays.Add(DayOfWeek.Monday);
			weekly.RecurEveryDays.Add(DayOfWeek.Thursday);
			Assert.Equal(new[] { new DateTime(2026, 1, 5, 9, 0, 0), new DateTime(2026, 1, 8, 9, 0, 0), new DateTime(2026, 1, 19, 9, 0, 0), new DateTime(2026, 1, 22, 9, 0, 0), new DateTime(2026, 2, 2, 9, 0, 0) },
				weekly.GetOccurences(new DateTime(2026, 1, 5), new DateTime(2026, 2, 4), false));
		}

		[Fact]
		public void YearlyLeapDayStartingInACommonYearBeginsAtTheNextLeapYear()
		{
			// The start, Mar 1, 2021, is already past February, and 2022 and 2023 have no Feb 29,
			// so 2024 gives the only occurrence before 2027.
			YearlyRecurrencePattern yearly = new YearlyRecurrencePattern { StartDate = new DateTime(2021, 3, 1), StartTime = Nine, RecurEveryMonth = Month.February, RecurEveryDayNumber = 29 };
			Assert.Equal(new[] { new DateTime(2024, 2, 29, 9, 0, 0) }, yearly.GetOccurences(new DateTime(2021, 1, 1), new DateTime(2027, 1, 1), false));
		}
	}
}
