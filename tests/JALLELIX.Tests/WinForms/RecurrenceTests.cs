/*
 * Round-trips weekly, monthly and yearly recurrence patterns through their editor controls.
 * SetValue loads a pattern, controls found by name are changed as a user would, and Value builds a
 * new pattern from the current state of the controls. The form is shown first so the controls are
 * created before values are set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.Schedule;
using JALLELIX.Windows.Forms.Schedule;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class RecurrenceTests
	{
		[Fact]
		public void RecurrenceControlsShowAPatternAndReadBackTheEdits()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					WeeklyRecurrencePatternControl weekly = new WeeklyRecurrencePatternControl();
					MonthlyRecurrencePatternControl monthly = new MonthlyRecurrencePatternControl();
					YearlyRecurrencePatternControl yearly = new YearlyRecurrencePatternControl();
					form.Controls.AddRange(new Control[] { weekly, monthly, yearly });
					form.Show();

					WeeklyRecurrencePattern week = new WeeklyRecurrencePattern();
					week.RecurEvery = 2;
					week.RecurEveryDays.Clear();
					week.RecurEveryDays.Add(DayOfWeek.Monday);
					week.RecurEveryDays.Add(DayOfWeek.Friday);
					weekly.SetValue(week);
					Assert.True(Ui.Find<CheckBox>(weekly, "chkFriday").Checked);
					Ui.Find<CheckBox>(weekly, "chkMonday").Checked = false;
					Ui.Find<CheckBox>(weekly, "chkSunday").Checked = true;
					WeeklyRecurrencePattern readWeek = (WeeklyRecurrencePattern)weekly.Value;
					Assert.Equal(2, readWeek.RecurEvery);
					// Monday removed and Sunday added gives Friday before Sunday, a Monday-first
					// week order rather than DayOfWeek's numeric order, where Sunday is 0.
					Assert.Equal(new[] { DayOfWeek.Friday, DayOfWeek.Sunday }, readWeek.RecurEveryDays.ToArray());

					MonthlyRecurrencePattern month = new MonthlyRecurrencePattern();
					month.RecurEveryDayNumber = 15;
					month.RecurEveryMonthNumber = 3;
					month.RecurEveryDateSequence = DateSequence.Second;
					month.RecurEveryDayType = DayType.Friday;
					monthly.SetValue(month);
					MonthlyRecurrencePattern readMonth = (MonthlyRecurrencePattern)monthly.Value;
					Assert.Equal(15, readMonth.RecurEveryDayNumber);
					Assert.Equal(3, readMonth.RecurEveryMonthNumber);
					// Switching to the complex form makes the read-back day number 0, while the
					// second-Friday values set earlier come back unchanged.
					Ui.Find<RadioButton>(monthly, "recurrenceType_Complex").Checked = true;
					readMonth = (MonthlyRecurrencePattern)monthly.Value;
					Assert.Equal(0, readMonth.RecurEveryDayNumber);
					Assert.Equal(DateSequence.Second, readMonth.RecurEveryDateSequence);
					Assert.Equal(DayType.Friday, readMonth.RecurEveryDayType);

					YearlyRecurrencePattern year = new YearlyRecurrencePattern();
					year.RecurEveryMonth = Month.March;
					year.RecurEveryDayNumber = 21;
					year.RecurEveryDateSequence = DateSequence.Last;
					year.RecurEveryDayType = DayType.WeekDay;
					yearly.SetValue(year);
					// Only the day number is edited, from 21 to 22; month, sequence and day type
					// must read back as set.
					Ui.Find<NumericUpDown>(yearly, "recurEveryDayNumber").Value = 22;
					YearlyRecurrencePattern readYear = (YearlyRecurrencePattern)yearly.Value;
					Assert.Equal(Month.March, readYear.RecurEveryMonth);
					Assert.Equal(22, readYear.RecurEveryDayNumber);
					Assert.Equal(DateSequence.Last, readYear.RecurEveryDateSequence);
					Assert.Equal(DayType.WeekDay, readYear.RecurEveryDayType);
				}
			});
		}
	}
}
