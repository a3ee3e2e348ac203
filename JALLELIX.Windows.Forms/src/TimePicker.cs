/*
 * Turns a ComboBox into a time or duration picker whose Value is a TimeSpan offset added to a
 * ReferenceValue time for display. GetTimeSpanInfo and GetDurationString format offsets into
 * TimeSpanInfo items, which RefreshList loads per Style and OnDrawItem paints. Selecting an item
 * copies its Value. Typing a time that TimeSpan can parse makes OnTextChanged turn that clock time
 * back into an offset from the reference. Setting Value or ReferenceValue rewrites the edit text
 * through RefreshTextFromValue, and the shared turnOffEventsForSettingValue flag keeps these paths
 * from re-triggering one another while one of them writes Text, Value or the selection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
    public class TimePicker : ComboBox
    {
        #region Constants

        private const double NUMBER_OF_DAYS_IN_WEEK = 7d;
        /// <summary>
        /// Multiplier that lets GetDurationString use hour wording only when TotalHours is a whole
        /// number of tenths of an hour.
        /// </summary>
        private const double DURATION_STRING_DETAIL_HOUR = 10d;
        /// <summary>
        /// Multiplier that lets day wording apply only when TotalDays is a whole number of
        /// half-days.
        /// </summary>
        private const double DURATION_STRING_DETAIL_DAY = 2d;
        /// <summary>
        /// At 1 the week test reduces to TotalDays % 7 == 0.
        /// </summary>
        private const double DURATION_STRING_DETAIL_WEEK = 1d;
        /// <summary>
        /// Printable characters that OnKeyPress lets through outside the Duration style.
        /// </summary>
        private const string VALID_CHARS = "0123456789:";

        #endregion

        /// <summary>
        /// Setting Value and then ReferenceValue writes the first text, and through
        /// OnReferenceValueChanged builds the first item list for the default Hours style.
        /// </summary>
        public TimePicker()
        {
            // Owner drawing lets OnDrawItem paint each entry's ListText instead of its ToString
            // text.
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            Value = new TimeSpan();
            ReferenceValue = new TimeSpan();

            // Format Defaults
            LocalizeTimeFormats();
        }

        /// <summary>
        /// Fetched from ServiceContainer on every access and may be null, which LocalizeTimeFormats
        /// checks.
        /// </summary>
        private static IResourceService Resources
        {
            get { return ServiceContainer.Get<IResourceService>(); }
        }

        /// <summary>
        /// Replaces all ten format strings from resource keys; when no resource service is
        /// registered the field defaults stay in use.
        /// </summary>
        private void LocalizeTimeFormats()
        {
            if (Resources != null)
            {
                this.timeFormat = Resources.GetString("TimePickerFormat_Time");
                this.timeAndDurationFormat = Resources.GetString("TimePickerFormat_TimeAndDuration");
                this.minuteDurationFormat = Resources.GetString("TimePickerFormat_MinuteDuration");
                this.minutesDurationFormat = Resources.GetString("TimePickerFormat_MinutesDuration");
                this.hourDurationFormat = Resources.GetString("TimePickerFormat_Hour");
                this.hoursDurationFormat = Resources.GetString("TimePickerFormat_Hours");
                this.dayDurationFormat = Resources.GetString("TimePickerFormat_Day");
                this.daysDurationFormat = Resources.GetString("TimePickerFormat_Days");
                this.weekDurationFormat = Resources.GetString("TimePickerFormat_Week");
                this.weeksDurationFormat = Resources.GetString("TimePickerFormat_Weeks");
            }
        }

        #region Format Properties

        /// <summary>
        /// Composite format for the clock time; {0} receives the DateTime built in GetTimeSpanInfo.
        /// </summary>
        [Category("Format")]
        [DefaultValue("{0:HH:mm}")]
        private string TimeFormat
        {
            get { return this.timeFormat; }
            set { this.timeFormat = value; }
        }

        /// <summary>
        /// {0} is the clock time and {1} the text from GetDurationString.
        /// </summary>
        [Category("Format")]
        [DefaultValue("{0:HH:mm} ({1})")]
        private string TimeAndDurationFormat
        {
            get { return this.timeAndDurationFormat; }
            set { this.timeAndDurationFormat = value; }
        }

        /// <summary>
        /// The duration formats receive the number as {0}; GetDurationString uses the singular form
        /// only for a value of exactly one.
        /// </summary>
        [Category("Format")]
        [DefaultValue("{0} minute")]
        public string MinuteDurationFormat
        {
            get { return this.minuteDurationFormat; }
            set { this.minuteDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} minutes")]
        public string MinutesDurationFormat
        {
            get { return this.minutesDurationFormat; }
            set { this.minutesDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} hour")]
        public string HourDurationFormat
        {
            get { return this.hourDurationFormat; }
            set { this.hourDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} hours")]
        public string HoursDurationFormat
        {
            get { return this.hoursDurationFormat; }
            set { this.hoursDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} day")]
        public string DayDurationFormat
        {
            get { return this.dayDurationFormat; }
            set { this.dayDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} days")]
        public string DaysDurationFormat
        {
            get { return this.daysDurationFormat; }
            set { this.daysDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} week")]
        public string WeekDurationFormat
        {
            get { return this.weekDurationFormat; }
            set { this.weekDurationFormat = value; }
        }

        [Category("Format")]
        [DefaultValue("{0} weeks")]
        public string WeeksDurationFormat
        {
            get { return this.weeksDurationFormat; }
            set { this.weeksDurationFormat = value; }
        }

        #endregion

        #region TimeSpanInfo

        /// <summary>
        /// Entry stored in Items: Value is the offset from ReferenceValue, ListText is painted in
        /// the dropdown and InputText becomes the edit text.
        /// </summary>
        public class TimeSpanInfo
        {
            public string ListText;
            public string InputText;

            public TimeSpan Value;


            public TimeSpanInfo(TimeSpan value, string listText, string inputText)
            {
                ListText = listText;
                InputText = inputText;
                Value = value;
            }

            /// <summary>
            /// ComboBox uses ToString for a selected item's edit text, so the edit box shows
            /// InputText.
            /// </summary>
            public override string ToString()
            {
                return InputText;
            }

        }

        #endregion

        #region TimePickerStyle

        public enum TimePickerStyle
        {
            // Hours only  00:00
            // Contains activity for increments of 30 minutes for a total of 48 entries, for a single day.
            Hours, 
            // Hours and duration  00:00 (0 minutes)
            // Contains activity for increments of 30 minutes for a total of 48 entries following the current activity.
            HoursAndDuration,
            // Duration
            // Contains pre-defined time increments in a list, for a total of 28 entries
            Duration 
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the entry for one offset. Hours shows only the clock time, HoursAndDuration adds
        /// the offset's duration, and Duration shows only the duration; any other style value
        /// leaves both texts null.
        /// </summary>
        public TimeSpanInfo GetTimeSpanInfo(TimeSpan value, TimeSpan referenceValue, TimePickerStyle style)
        {
            string inputText = null;
            string listText = null;

            // Days and seconds of value are dropped. Example: value 01:30 with referenceValue
            // 22:00 gives 23:30, and value 02:30 rolls past midnight, which HH:mm shows as 00:30.
            var total = new DateTime(2000, 1, 1, value.Hours, value.Minutes, 0).Add(referenceValue);

            if (style == TimePickerStyle.Hours)
            {
                inputText = string.Format(TimeFormat, total);
                listText = inputText;
            }
            else if (style == TimePickerStyle.HoursAndDuration)
            {
                listText = string.Format(TimeFormat, total);
                // This tests the control's own Value, not the value parameter, so once Value
                // reaches a full day every entry built has time-only text.
                if (this.Value.Days < 1)
                {
                    inputText = string.Format(TimeAndDurationFormat, total, GetDurationString(value));
                }
                else
                {
                    inputText = listText;
                }
            }
            else if (style == TimePickerStyle.Duration)
            {
                listText = GetDurationString(value);
                inputText = listText;
            }

            // The local inputText fills the constructor's listText parameter and listText fills
            // inputText, so ListText carries time plus duration for the dropdown while InputText
            // is the plain time that IsValidTime can parse back.
            return new TimeSpanInfo(value, inputText, listText);
        }

        /// <summary>
        /// Tries hours, then days, then weeks, each later unit overriding the earlier text when it
        /// divides evenly; otherwise falls back to minutes. Examples: 90 minutes gives 1.5 hours,
        /// 36 hours gives 1.5 days, 336 hours gives 2 weeks, and 45 minutes gives 45 minutes.
        /// </summary>
        public string GetDurationString(TimeSpan value)
        {
            string sValue = null;

            // Hours
            if ((value.TotalHours * DURATION_STRING_DETAIL_HOUR) % 1 == 0)
            {
                if(value.TotalHours == 1)
                {
                    sValue = string.Format(HourDurationFormat, value.TotalHours);
                }
                else if (value.TotalHours > 1)
                { 
                    sValue = string.Format(HoursDurationFormat, value.TotalHours);

                    // Days
                    if ((value.TotalDays * DURATION_STRING_DETAIL_DAY) % 1 == 0)
                    {
                        if (value.TotalDays == 1)
                        {
                            sValue = string.Format(DayDurationFormat, value.TotalDays);
                        }
                        else
                        {
                            sValue = string.Format(DaysDurationFormat, value.TotalDays);

                            // Weeks
                            if ((value.TotalDays * DURATION_STRING_DETAIL_WEEK) % NUMBER_OF_DAYS_IN_WEEK == 0)
                            {
                                if ((value.TotalDays / NUMBER_OF_DAYS_IN_WEEK) == 1)
                                {
                                    sValue = string.Format(WeekDurationFormat, value.TotalDays / NUMBER_OF_DAYS_IN_WEEK);
                                }
                                else
                                {
                                    sValue = string.Format(WeeksDurationFormat, value.TotalDays / NUMBER_OF_DAYS_IN_WEEK);
                                }
                            }
                        }
                    }

                }
            }

            // Default to Minutes
            if(sValue == null)
            {
                if (value.TotalMinutes == 1)
                {
                    sValue = string.Format(MinuteDurationFormat, (int)value.TotalMinutes);
                }
                else
                {
                    sValue = string.Format(MinutesDurationFormat, (int)value.TotalMinutes);
                }
            }

            return sValue;
        }

        #endregion

        #region Public Properties

        private TimePickerStyle timePickerStyle;
        [DefaultValue(TimePickerStyle.Hours)]
        public TimePickerStyle Style
        {
            get
            {
                return this.timePickerStyle;
            }
            set
            {

                // RefreshList keeps a non-empty list, so Items are cleared on a change of style to
                // let the new style's entries load; setting the same style keeps the list.
                if (this.timePickerStyle != value)
                {
                    this.Items.Clear();
                }

                this.timePickerStyle = value;
                // Caps typed input at 10 characters.
                this.MaxLength = 10;
                RefreshList();
            }
        }

        private TimeSpan timeSpanValue;
        /// <summary>
        /// The Days part places the time on a later day than the reference. The setter raises
        /// ValueChanged even when the value is unchanged.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                return this.timeSpanValue;
            }
            set
            {
                this.timeSpanValue = value;
                this.OnValueChanged();
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises ValueChanged first, then rewrites the text; when the change comes from
        /// OnTextChanged or OnSelectedIndexChanged the flag is already set, so the rewrite is
        /// skipped and the user's text or selection stays.
        /// </summary>
        protected void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }

            RefreshTextFromValue();
        }


        private TimeSpan referenceValue;
        /// <summary>
        /// Time that Value is added to for display; setting it rebuilds the list and rewrites the
        /// text.
        /// </summary>
        public TimeSpan ReferenceValue
        {
            get
            {
                return this.referenceValue;
            }
            set
            {
                this.referenceValue = value;
                this.OnReferenceValueChanged();
            }
        }

        public event EventHandler ReferenceValueChanged;

        protected void OnReferenceValueChanged()
        {
            if (ReferenceValueChanged != null)
            {
                ReferenceValueChanged(this, EventArgs.Empty);
            }

            RefreshList();
            RefreshTextFromValue();
        }

        /// <summary>
        /// Writes Text from Value through GetTimeSpanInfo's InputText. Holding the flag makes the
        /// TextChanged and SelectedIndexChanged calls this triggers return early, and the method
        /// does nothing if another path already holds the flag.
        /// </summary>
        private void RefreshTextFromValue()
        {
            if (!this.turnOffEventsForSettingValue)
            {
                this.turnOffEventsForSettingValue = true;
                this.SelectedItem = null;
                this.Text = GetTimeSpanInfo(this.Value, this.ReferenceValue, this.Style).InputText;
                this.turnOffEventsForSettingValue = false;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(this.Text);
            }
        }

        /// <summary>
        /// Needs non-empty text with a colon that TimeSpan.TryParse accepts; the colon check
        /// rejects a bare number such as 5, which TryParse would read as five days.
        /// </summary>
        public bool IsValidTime
        {
            get
            {
                TimeSpan timeSpan;
                if (!IsEmpty && Text.Contains(":") && TimeSpan.TryParse(Text, out timeSpan))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs only for text this control did not write itself, and holds the flag so the Value
        /// setter leaves the typed text alone; text that fails IsValidTime leaves Value unchanged.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // While setting Text through OnValueChanged
            if (!this.turnOffEventsForSettingValue)
            {
                this.turnOffEventsForSettingValue = true;

                // While setting Value through User
                if (this.IsValidTime)
                {
                    var timeSpan = TimeSpan.Parse(this.Text);

                    // adj is the distance from the reference time to midnight of the day the
                    // typed time is placed on: the day Value lands on when Value spans days,
                    // else the reference's day, or the next day for a time before the reference.
                    TimeSpan adj = ReferenceValue.Negate();

                    // Example: ReferenceValue 22:00 and Value 1.05:00 land at 03:00 two days
                    // later; that day's midnight is 26 hours after the start, so typing 08:00
                    // gives Value 1.10:00.
                    if (this.Value.Days != 0)
                    {
                        DateTime start = new DateTime(2000, 1, 1, this.ReferenceValue.Hours, this.ReferenceValue.Minutes, this.ReferenceValue.Seconds);
                        DateTime now = start.Add(this.Value);
                        now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                        adj = now - start;
                    }
                    else if (timeSpan < ReferenceValue)
                    {
                        // Same-day example with reference 22:00: typing 23:30 gives Value 01:30,
                        // while 01:00 lies before the reference, so adj becomes 02:00 and Value
                        // 03:00.
                        adj = adj.Add(TimeSpan.FromDays(1));
                    }

                    this.Value = timeSpan.Add(adj);
                }
                this.turnOffEventsForSettingValue = false;
            }
        }

        /// <summary>
        /// Every entry in Items must be a TimeSpanInfo; for any other object the cast yields null
        /// and reading ListText throws.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            // The background is drawn for list entries but not for the edit-box portion.
            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
                e.DrawBackground();

            // Index -1 means there is no entry to draw.
            if (e.Index == -1)
                return;

            // don't use ToString to gather information for the dropdown list
            var text = (this.Items[e.Index] as TimeSpanInfo).ListText;
            e.Graphics.DrawString(text, this.Font, new SolidBrush(e.ForeColor), e.Bounds.X, e.Bounds.Y);
        }

        /// <summary>
        /// Hours and Duration lists are built once and kept until Style changes. HoursAndDuration
        /// is cleared and rebuilt on every call because its entries depend on Value and
        /// ReferenceValue.
        /// </summary>
        private void RefreshList()
        {
            if (Style == TimePickerStyle.HoursAndDuration)
            {
                Items.Clear();
            }

            if (Items.Count == 0)
            {
                TimeSpan lastTime = new TimeSpan();

                // Load Hours
                if (this.Style == TimePickerStyle.Hours)
                {
                    // Display 00:00 list 30 minutes increments for 24 hours
                    for (int i = 0; i < 48; i++)
                    {
                        // 48 steps of 30 minutes cover offsets 00:00 to 23:30; labels add
                        // ReferenceValue, so with reference 22:00 the list runs 22:00, 22:30 and
                        // on to 21:30.
                        this.Items.Add(GetTimeSpanInfo(lastTime, this.ReferenceValue, this.Style));
                        lastTime = lastTime.Add(new TimeSpan(0, 30, 0));
                    }
                }

                // Load Hours and Duration
                if (this.Style == TimePickerStyle.HoursAndDuration)
                {
                    // Determine calculation of data from a different day
                    if (this.Value.Days != 0)
                    {
                        // When Value reaches a later day, offsets start at that day's midnight so
                        // the list shows its 00:00 to 23:30; otherwise they start at zero, which
                        // is the reference time.
                        DateTime start = new DateTime(2000, 1, 1, this.ReferenceValue.Hours, this.ReferenceValue.Minutes, this.ReferenceValue.Seconds);
                        DateTime now = start.Add(this.Value);
                        now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                        lastTime = now - start;
                    }

                    // Display 00:00 list 30 minutes increments for 24 hours
                    for (int i = 0; i < 48; i++)
                    {
                        // Same-day example with reference 22:00: 22:00 (0 minutes), 22:30 (30
                        // minutes), 23:00 (1 hour), 23:30 (1.5 hours).
                        this.Items.Add(GetTimeSpanInfo(lastTime, this.ReferenceValue, this.Style));
                        lastTime = lastTime.Add(new TimeSpan(0, 30, 0));
                    }
                }

                // Load Duration
                if (this.Style == TimePickerStyle.Duration)
                {
                    // Fixed list of 28 durations from zero up to 336 hours; only the offset's
                    // duration text is shown for this style.
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 5, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 10, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 15, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 30, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(0, 45, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(1, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(1, 30, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(2, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(2, 30, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(3, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(4, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(5, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(6, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(7, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(8, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(9, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(10, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(11, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(12, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(24, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(36, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(48, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(72, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(96, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(120, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(168, 0, 0), this.ReferenceValue, this.Style));
                    this.Items.Add(GetTimeSpanInfo(new TimeSpan(336, 0, 0), this.ReferenceValue, this.Style));

                }


            }

        }

        /// <summary>
        /// Rebuilding before the list opens keeps HoursAndDuration entries in line with the current
        /// Value and ReferenceValue.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            RefreshList();
            base.OnDropDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete raises no KeyPress, so it is blocked here to keep Duration text from being
            // edited.
            if (Style == TimePickerStyle.Duration && e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Every character is swallowed in Duration style; other styles drop printable
            // characters outside VALID_CHARS, while control characters below a space, such as
            // Backspace, pass through.
            if(Style == TimePickerStyle.Duration)
            {
                e.Handled = true;
            }
            else if (e.KeyChar >= ' ')
            {
                if (!VALID_CHARS.Contains(e.KeyChar.ToString()))
                {
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);

        }

        /// <summary>
        /// Copies the chosen item's Value. While another path holds the flag the base call is
        /// skipped too, so SelectedIndexChanged subscribers are not told about selections this
        /// control changes itself.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // While setting Value through OnTextChanged
            if (!this.turnOffEventsForSettingValue)
            {
                this.turnOffEventsForSettingValue = true;
                base.OnSelectedIndexChanged(e);
                if (this.SelectedItem != null)
                {
                    this.Value = (this.SelectedItem as TimeSpanInfo).Value;
                }
                this.turnOffEventsForSettingValue = false;
            }
        }

        #endregion

        /// <summary>
        /// Hidden from designer serialization so forms do not store Text; the shown text is derived
        /// from Value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        #region Fields

        /// <summary>
        /// Reentrancy flag shared by RefreshTextFromValue, OnTextChanged and
        /// OnSelectedIndexChanged; whichever sets it first does its work while the others return
        /// early.
        /// </summary>
        private bool turnOffEventsForSettingValue;

        /// <summary>
        /// Defaults kept when no resource service is registered; {0} takes the DateTime or number
        /// and {1} the duration text.
        /// </summary>
        private string timeFormat = "{0:HH:mm}";
        private string timeAndDurationFormat = "{0:HH:mm} ({1})";
        private string minuteDurationFormat = "{0} minute";
        private string minutesDurationFormat = "{0} minutes";
        private string hourDurationFormat = "{0} hour";
        private string hoursDurationFormat = "{0} hours";
        private string dayDurationFormat = "{0} day";
        private string daysDurationFormat = "{0} days";
        private string weekDurationFormat = "{0} week";
        private string weeksDurationFormat = "{0} weeks";

        #endregion


    }
}
