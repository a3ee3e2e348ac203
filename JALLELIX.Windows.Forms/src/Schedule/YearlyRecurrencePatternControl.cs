/*
 * Edits a yearly recurrence in one of two modes chosen by radio buttons: a fixed month and day
 * number, or a sequence, day type and month. SetValue fills both rows from a pattern and picks the
 * mode by whether its day number is positive. Value writes the controls back into the held
 * pattern, using a day number of 0 to mark the second mode. Editing any control selects its row's
 * mode through SelectOption, except while the form is being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JALLELIX.Schedule;

namespace JALLELIX.Windows.Forms.Schedule
{
    public partial class YearlyRecurrencePatternControl : UserControlBase, IRecurrencePatternControl
    {
        public YearlyRecurrencePatternControl()
        {
            InitializeComponent();
            InitializeComboBoxes();
        }

        YearlyRecurrencePattern value;
        /// <summary>
        /// True while code fills the controls. SelectOption then leaves the radio buttons alone, so
        /// change events raised by programmatic assignments such as recurEveryDayNumber.Value don't
        /// switch the mode.
        /// </summary>
        bool fillingForm;

        public RecurrencePattern Value
        {
            get
            {
                if (value == null)
                    value = new YearlyRecurrencePattern();
                // In fixed mode, March and 15 give RecurEveryDayNumber 15 and RecurEveryMonth
                // March. Otherwise the day number is zeroed and the month comes from the
                // second-row combo box.
                if (recurrenceType_Fixed.Checked)
                {
                    value.RecurEveryDayNumber = (int)recurEveryDayNumber.Value;
                    value.RecurEveryMonth = (Month)recurEveryMonth.GetComboBoxValue();
                }
                else
                {
                    value.RecurEveryDayNumber = 0;
                    value.RecurEveryMonth = (Month)recurEveryMonth2.GetComboBoxValue();
                }
                // Sequence and day type are read in both modes, so a fixed pattern still carries
                // the second row's current choices.
                value.RecurEveryDayType = (DayType)recurEveryDayType.GetComboBoxValue();
                value.RecurEveryDateSequence = (DateSequence)recurEveryDateSequence.GetComboBoxValue();
                return value;
            }
        }

        public void SetValue(RecurrencePattern fromValue)
        {
            fillingForm = true;
            if (fromValue is YearlyRecurrencePattern)
                value = (YearlyRecurrencePattern)fromValue;
            else
            {
                YearlyRecurrencePattern v = new YearlyRecurrencePattern();
                fromValue.CopyTo(v);
                value = v;
            }
            // A positive day number means fixed mode. Otherwise the first row shows today's month
            // and day as a starting point, and the stored month goes only to the second row.
            if (value.RecurEveryDayNumber > 0)
            {
                recurEveryMonth.PopulateComboBox(typeof(Month), value.RecurEveryMonth);
                recurEveryDayNumber.Value = value.RecurEveryDayNumber;
                recurrenceType_Fixed.Checked = true;
            }
            else
            {
                recurEveryMonth.PopulateComboBox(typeof(Month), (Month)DateTime.Now.Month);
                recurEveryDayNumber.Value = DateTime.Now.Day;
                recurrenceType_Complex.Checked = true;
            }

            recurEveryMonth2.PopulateComboBox(typeof(Month), value.RecurEveryMonth);
            recurEveryDateSequence.PopulateComboBox(typeof(DateSequence), value.RecurEveryDateSequence);
            recurEveryDayType.PopulateComboBox(typeof(DayType), value.RecurEveryDayType);
            fillingForm = false;
        }

        public bool ValidateData()
        {
            return true;
        }

        public Type SupportedRecurrenceType
        {
            get { return typeof(YearlyRecurrencePattern); }
        }

        public string DisplayName
        {
            get
            {
                return "Yearly";
            }
        }

        private void InitializeComboBoxes()
        {
            // Skipped when UserControlBase.Resources is null, which leaves the combo boxes
            // unfilled until SetValue populates them.
            if (UserControlBase.Resources != null)
            {
                fillingForm = true;
                recurEveryMonth.PopulateComboBox(typeof(Month), (Month)DateTime.Now.Month);
                recurEveryMonth2.PopulateComboBox(typeof(Month), (Month)DateTime.Now.Month);
                recurEveryDateSequence.PopulateComboBox(typeof(JALLELIX.Schedule.DateSequence), JALLELIX.Schedule.DateSequence.First);
                recurEveryDayType.PopulateComboBox(typeof(JALLELIX.Schedule.DayType), JALLELIX.Schedule.DayType.Day);
                fillingForm = false;
            }
        }

        private void recurEveryMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Year 2000 is a leap year, so February allows 29 days, while April caps the day at
            // 30. NumericUpDown lowers a larger current Value to the new Maximum. The int cast
            // gives a month number from 1 to 12, matching the (Month)DateTime.Now.Month casts used
            // to fill the list.
            recurEveryDayNumber.Maximum = DateTime.DaysInMonth
                    (2000, (int)recurEveryMonth.GetComboBoxValue());
            SelectOption(recurrenceType_Fixed);
        }
        /// <summary>
        /// Every control change goes through here, so the radio button for the edited row is
        /// checked only when fillingForm is false.
        /// </summary>
        void SelectOption(RadioButton option)
        {
            if (!fillingForm)
                option.Checked = true;
        }

        private void recurEveryDayNumber_ValueChanged(object sender, EventArgs e)
        {
            SelectOption(recurrenceType_Fixed);
        }

        private void recurEveryDateSequence_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectOption(recurrenceType_Complex);
        }

        private void recurEveryDayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectOption(recurrenceType_Complex);
        }

        private void recurEveryMonth2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectOption(recurrenceType_Complex);
        }
    }
}
