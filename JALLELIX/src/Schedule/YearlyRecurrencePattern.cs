using System;

using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace JALLELIX.Schedule
{
    /// <summary>
    /// Defines a yearly recurrence pattern.
    /// </summary>
    [Serializable]
    public class YearlyRecurrencePattern : RecurrencePattern
    {
        // Fields
        private Month recurEveryMonth;
        /// <summary>
        /// A positive value means a fixed day of the month; zero or less selects the day by date
        /// sequence and day type instead.
        /// </summary>
        private int recurEveryDayNumber;
        private DateSequence recurEveryDateSequence;
        private DayType recurEveryDayType;

        /// <summary>
        /// Initializes a new instance of the <see cref="JALLELIX.Schedule.YearlyRecurrencePattern"/> class.
        /// </summary>
        /// <remarks>
        /// By default this will recur every year on the current day of the current month.
        /// </remarks>
        public YearlyRecurrencePattern() : base()
        {
            // The defaults describe today's day and month, so two instances built on different
            // days differ.
            this.recurEveryDayNumber = DateTime.Now.Day;
            this.recurEveryDayType = DayType.Day;
            this.recurEveryMonth = (Month)DateTime.Now.Month;
            this.recurEveryDateSequence = DateSequence.First;
        }

        /// <summary>
        /// Gets or sets the month in which the item should be run.
        /// </summary>
        /// <value>An integer representing the month in which the item will be run.</value>
        public Month RecurEveryMonth
        {
            get { return this.recurEveryMonth; }
            set { this.recurEveryMonth = value; }
        }

        /// <summary>
        /// Gets or sets the day number in which the item should be run.
        /// </summary>
        /// <value>An integer representing the day in which the item will be run.</value>
        public int RecurEveryDayNumber
        {
            get { return this.recurEveryDayNumber; }
            set { this.recurEveryDayNumber = value; }
        }

        /// <summary>
        /// Gets or sets the date sequence in which the item should be run.
        /// </summary>
        /// <value>The date sequence in which the item will be run.</value>
        public DateSequence RecurEveryDateSequence
        {
            get { return this.recurEveryDateSequence; }
            set { this.recurEveryDateSequence = value; }
        }

        /// <summary>
        /// Gets or sets the type of the day in which the item should be run.
        /// </summary>
        /// <value>The type of the day in which the item will be run.</value>
        public DayType RecurEveryDayType
        {
            get { return recurEveryDayType; }
            set { recurEveryDayType = value; }
        }

        /// <summary>
        /// Gets the first occurence for the current recurrence pattern.
        /// </summary>
        /// <returns>
        /// An <see cref="DateTime"/> value representing the first occurence, 
        /// which could be previous to the start date time.
        /// </returns>
        protected override DateTime GetFirstOccurence()
        {
            // 29 February of a year that has none starts from the next leap year, as GetNextOccurence does.
            if (this.recurEveryDayNumber == 29 && this.recurEveryMonth == Month.February && !DateTime.IsLeapYear(StartDate.Year))
            {
                return GetNextOccurence(StartDate);
            }

            DateTime firstOccurence = GetSpecifiedDayInYear(StartDate.Year);

            // If this year's date has already passed StartDate, the following year is used, so the
            // result is never before StartDate.
            if (firstOccurence < StartDate)
            {
                firstOccurence = GetNextOccurence(firstOccurence);
            }

            return firstOccurence;
        }

        /// <summary>
        /// Gets the specified day in year.
        /// </summary>
        /// <param name="year">The year.</param>
        private DateTime GetSpecifiedDayInYear(int year)
        {
            // A fixed day number that the month lacks, such as 31 in April, makes the DateTime
            // constructor throw.
            if (recurEveryDayNumber > 0)
            {
                return new DateTime(year, (int)recurEveryMonth, recurEveryDayNumber).Add(this.StartTime);
            }
            else
            {
                return DateHelper.GetDayOfMonth(
                        year, (int)recurEveryMonth, recurEveryDateSequence, recurEveryDayType).Add(this.StartTime);
            }
        }

        /// <summary>
        /// Gets the next occurence following the given date time.
        /// </summary>
        /// <param name="previousOccurence">The previous occurence.</param>
        /// <returns>A <see cref="DateTime"/> value representing the next occurence.</returns>
        protected override DateTime GetNextOccurence(DateTime previousOccurence)
        {
            // Skip to the next year
            int year = previousOccurence.Year + 1;

            // Jump Leap Years for Feb 29th
            if (this.recurEveryDayNumber == 29 &&
                this.recurEveryMonth == Month.February)
            {
                // For 29 February only leap years are kept; from 2021 the loop moves on to 2024.
                while (!DateTime.IsLeapYear(year))
                {
                    year++;
                }
            }

            // The year is the only input taken from previousOccurence; its time of day is replaced
            // by StartTime.
            return this.GetSpecifiedDayInYear(year);
        }

        /// <summary>
        /// Gets the XML node name as which this instance will be serialized.
        /// </summary>
        /// <value>The name of the XML node.</value>
        protected override string XmlNodeName
        {
            get { return "YearlyRecurrencePattern"; }
        }

        /// <summary>
        /// When overridden in a derived class, writes the contents of the current .NET Framework object to an XML file by using the specified <see cref="T:System.Xml.XmlWriter"></see> and instructions from the specified <see cref="JALLELIX.Xml.XmlSerializationOptions"></see>.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> used to write the XML document.</param>
        /// <param name="options">Instructions for writing XML, specified as a combination of <see cref="JALLELIX.Xml.XmlSerializationOptions"></see> enumeration values.</param>
        protected override void XmlCompileCore(XmlWriter writer, JALLELIX.Xml.XmlSerializationOptions options)
        {
            base.XmlCompileCore(writer, options);

            writer.WriteAttributeString(
                "RecurEveryMonth", 
                recurEveryMonth.ToString());

            writer.WriteAttributeString(
                "RecurEveryDayNumber", 
                recurEveryDayNumber.ToString(CultureInfo.InvariantCulture));

            writer.WriteAttributeString(
                "RecurEveryDateSequence", 
                recurEveryDateSequence.ToString());

            writer.WriteAttributeString(
                "RecurEveryDayType", 
                recurEveryDayType.ToString());
        }

        /// <summary>
        /// When overridden in a derived class, restores a serialized object from an XML format.
        /// </summary>
        /// <param name="xmlNavigator">An <see cref="T:System.Xml.XPath.XPathNavigator"></see> positioned on the XML node that contains the serialized object.</param>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);

            string value = xmlNavigator.GetAttribute("RecurEveryDayNumber", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                this.recurEveryDayNumber = int.Parse(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // A missing day number becomes zero, which switches the pattern to the sequence
                // and day-type form.
                this.recurEveryDayNumber = 0;
            }

            // Month, sequence and day type keep their current values when the attribute is
            // missing, unlike the day number.
            value = xmlNavigator.GetAttribute("RecurEveryMonth", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                this.recurEveryMonth = (Month)Enum.Parse(typeof(Month), value);
            }

            value = xmlNavigator.GetAttribute("RecurEveryDateSequence", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                this.recurEveryDateSequence = (DateSequence)Enum.Parse(typeof(DateSequence), value);
            }

            value = xmlNavigator.GetAttribute("RecurEveryDayType", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                this.recurEveryDayType = (DayType)Enum.Parse(typeof(DayType), value);
            }
        }
    }
}
