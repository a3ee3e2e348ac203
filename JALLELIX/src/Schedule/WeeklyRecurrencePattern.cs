using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace JALLELIX.Schedule
{
    /// <summary>
    /// Defines a weekly recurrence pattern.
    /// </summary>
    [Serializable]
    public class WeeklyRecurrencePattern : RecurrencePattern
    {
        // Fields
        private int recurEvery;
        private List<DayOfWeek> recurEveryDays = new List<DayOfWeek>();

        /// <summary>
        /// Initializes a new instance of the <see cref="JALLELIX.Schedule.WeeklyRecurrencePattern"/> class.
        /// </summary>
        /// <remarks>
        /// By default this will recur every 1 week and will run on the current day of the week.
        /// </remarks>
        public WeeklyRecurrencePattern()
        {
            this.recurEvery = 1;
            this.recurEveryDays.Add(DateTime.Now.DayOfWeek);
        }

        /// <summary>
        /// Gets or sets the frequency in "Weeks" in which the item should be run.
        /// </summary>
        /// <value>An integer representing the number of weeks a which the item should be run.</value>
        public int RecurEvery
        {
            get { return this.recurEvery; }
            set { this.recurEvery = value; }
        }

        /// <summary>
        /// Gets a list of days of the week on which the item should be run.
        /// </summary>
        /// <value>A list of days on which the item should be run.</value>
        public List<DayOfWeek> RecurEveryDays
        {
            get { return this.recurEveryDays; }
        }

        /// <summary>
        /// Gets the first occurence for the current recurrence pattern.
        /// </summary>
        /// <returns>A <see cref="DateTime"/> value representing the first occurence, which could be previous to the start date time.</returns>
        protected override DateTime GetFirstOccurence()
        {
            // The time of day is added to the start date, so a start moment later in the day than
            // StartTime makes this first candidate fall before StartDate.
            DateTime firstOccurence = this.StartDate.Date + StartTime;

            // A candidate before StartDate, or on a weekday not in the list, moves on to the next
            // matching day; an empty day list accepts any weekday.
            if (firstOccurence < StartDate ||
                (recurEveryDays.Count > 0 && !recurEveryDays.Contains(firstOccurence.DayOfWeek)))
            {
                return GetNextOccurence(firstOccurence);
            }

            return firstOccurence;
        }

        /// <summary>
        /// Gets the next occurence following the given date time.
        /// </summary>
        /// <param name="previousOccurence">The previous occurence.</param>
        /// <returns>A <see cref="DateTime"/> value representing the next occurence.</returns>
        protected override DateTime GetNextOccurence(DateTime previousOccurence)
        {
            // The search always begins the day after, so the previous occurrence itself is never
            // returned.
            DateTime nextOccurence = previousOccurence.AddDays(1);
            bool isWeekComplete = false;
            if (recurEveryDays.Count > 0)
            {
                // Days are walked forward until one is in the list; reaching a Monday, listed or
                // not, counts as finishing the week, so Monday acts as the week boundary.
                while (!recurEveryDays.Contains(nextOccurence.DayOfWeek) || nextOccurence.DayOfWeek == DayOfWeek.Monday)
                {
                    if (nextOccurence.DayOfWeek == DayOfWeek.Monday)
                    {
                        isWeekComplete = true;
                        break;
                    }

                    nextOccurence = nextOccurence.AddDays(1);
                }
            }

            if (isWeekComplete)
            {
                if (RecurEvery > 1)
                {
                    // For RecurEvery of 3, a Monday found on the 8th moves to the 22nd, skipping
                    // two whole weeks before the search resumes.
                    nextOccurence = nextOccurence.AddDays((RecurEvery - 1) * 7);
                }
                // A listed Monday is the occurrence; otherwise the search resumes from the Monday
                // reached, and the recursion adds a day first.
                return recurEveryDays.Contains(DayOfWeek.Monday) ? nextOccurence : GetNextOccurence(nextOccurence);
            }

            return nextOccurence;
        }

        /// <summary>
        /// Gets the XML node name as which this instance will be serialized.
        /// </summary>
        /// <value>The name of the XML node.</value>
        protected override string XmlNodeName
        {
            get { return "WeeklyRecurrencePattern"; }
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
                "RecurEvery", 
                recurEvery.ToString(CultureInfo.InvariantCulture));

            // With no days in the list the RecurEveryDays element is left out, and parsing then
            // yields an empty list.
            if (recurEveryDays != null && recurEveryDays.Count > 0)
            {
                writer.WriteStartElement("RecurEveryDays");
                foreach (DayOfWeek interval in recurEveryDays)
                {
                    writer.WriteStartElement("RecurEveryDay");
                    writer.WriteValue(interval.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// When overridden in a derived class, restores a serialized object from an XML format.
        /// </summary>
        /// <param name="xmlNavigator">An <see cref="T:System.Xml.XPath.XPathNavigator"></see> positioned on the XML node that contains the serialized object.</param>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);

            string value = xmlNavigator.GetAttribute("RecurEvery", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                this.recurEvery = int.Parse(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // A missing attribute gives zero rather than the constructor default of one.
                this.recurEvery = 0;
            }

            // The list is replaced rather than cleared, so a list obtained earlier from
            // RecurEveryDays no longer reflects the loaded days.
            this.recurEveryDays = new List<DayOfWeek>();
            foreach (XPathNavigator childNavigator in xmlNavigator.SelectChildren(XPathNodeType.Element))
            {
                if (childNavigator.LocalName.Equals("RecurEveryDays", StringComparison.InvariantCultureIgnoreCase))
                {
                    List<DayOfWeek> intervals = new List<DayOfWeek>();
                    
                    foreach (XPathNavigator intervalNavigator in childNavigator.SelectChildren(XPathNodeType.Element))
                    {
                        if (!string.IsNullOrEmpty(intervalNavigator.Value))
                        {
                            // Enum.Parse is case-sensitive here and throws on an unknown day name,
                            // which stops the whole parse.
                            intervals.Add((DayOfWeek)Enum.Parse(typeof(DayOfWeek), intervalNavigator.Value));
                        }
                    }

                    this.recurEveryDays = intervals;
                }
            }
        }
    }
}
