/*
 * Edits a weekly recurrence: a count of weeks from 1 to 1000 and a set of weekdays, each weekday
 * bound to one check box. SetValue copies a pattern into the controls, and reading Value writes
 * the controls back into the held pattern. The object given to SetValue is therefore the same one
 * that Value later changes and returns. A pattern of another type is first copied into a new
 * weekly pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.Schedule;

namespace JALLELIX.Windows.Forms.Schedule
{
    public partial class WeeklyRecurrencePatternControl : UserControlBase, IRecurrencePatternControl
    {
        public WeeklyRecurrencePatternControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The held pattern. It is created on the first read of Value when SetValue was never
        /// called.
        /// </summary>
        WeeklyRecurrencePattern value;
        public RecurrencePattern Value
        {
            get
            {
                if (value == null)
                    value = new WeeklyRecurrencePattern();
                value.RecurEvery = (int)recurEveryValue.Value;
                // Days are rebuilt from scratch on each read, in Monday-to-Sunday order, so days
                // unchecked in the UI disappear and no day is added twice.
                value.RecurEveryDays.Clear();
                if (chkMonday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Monday);
                if (chkTuesday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Tuesday);
                if (chkWednesday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Wednesday);
                if (chkThursday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Thursday);
                if (chkFriday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Friday);
                if (chkSaturday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Saturday);
                if (chkSunday.Checked)
                    value.RecurEveryDays.Add(DayOfWeek.Sunday);
                return value;
            }
        }

        public void SetValue(JALLELIX.Schedule.RecurrencePattern fromValue)
        {
            if (fromValue is WeeklyRecurrencePattern)
                value = (WeeklyRecurrencePattern)fromValue;
            else
            {
                // A null fromValue also reaches this branch and throws on the CopyTo call.
                WeeklyRecurrencePattern v = new WeeklyRecurrencePattern();
                fromValue.CopyTo(v);
                value = v;
            }
            // The up-down control's range is 1 to 1000, and assigning a value outside it throws
            // ArgumentOutOfRangeException. An unset count of 0 therefore becomes 1, and this also
            // changes the pattern itself.
            if (value.RecurEvery == 0)
                value.RecurEvery = 1;
            recurEveryValue.Value = value.RecurEvery;
            chkMonday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Monday);
            chkTuesday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Tuesday);
            chkWednesday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Wednesday);
            chkThursday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Thursday);
            chkFriday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Friday);
            chkSaturday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Saturday);
            chkSunday.Checked = value.RecurEveryDays.Contains(DayOfWeek.Sunday);

        }

        public bool ValidateData()
        {
            return true;
        }

        public Type SupportedRecurrenceType
        {
            get { return typeof(WeeklyRecurrencePattern); }
        }

        public string DisplayName
        {
            get 
            {
                return "Weekly"; 
            }
        }
    }
}
