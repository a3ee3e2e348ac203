/*
 * Extracts one part of a date produced by the inherited value task. The value is converted with
 * the invariant culture, and Part decides which DateTime property is returned. Part is read from
 * and written to the Part attribute.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class DateTimePartTask : ValueBasedTask, ITask
    {
        public enum DateTimePart
        {
            Second,
            Minute,
            Hour,
            Day,
            Month,
            Year,
            DayOfWeek,
            DayOfYear
        }
        private DateTimePart part;

        /// <summary>
        /// Defaults to Second when no Part attribute is parsed.
        /// </summary>
        public DateTimePart Part
        {
            get { return this.part; }
            set { this.part = value; }
        }

        public DateTimePartTask(Project project)
            : base("DateTimePart", project)
        { }

        /// <summary>
        /// An explicit ITask implementation, reached only through an ITask reference; listing ITask
        /// again on the class maps the interface here.
        /// </summary>
        object ITask.Execute(Scope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            this.EnsureValueTask();
            object valueObj = this.Value.Execute(scope);
            DateTime date = Scope.ConvertToDate(valueObj, CultureInfo.InvariantCulture);
            // Every result is an int except DayOfWeek, which is the enum name as a string, for
            // example "Monday", so callers must accept both types.
            switch (this.part)
            {
                case DateTimePart.Second:
                    return date.Second;
                case DateTimePart.Minute:
                    return date.Minute;
                case DateTimePart.Hour:
                    return date.Hour;
                case DateTimePart.Day:
                    return date.Day;
                case DateTimePart.Month:
                    return date.Month;
                case DateTimePart.Year:
                    return date.Year;
                case DateTimePart.DayOfWeek:
                    return date.DayOfWeek.ToString();
                case DateTimePart.DayOfYear:
                    // Runs from 1 to 366; the last day of a leap year gives 366.
                    return date.DayOfYear;
                default:
                    throw new ScriptingException("Undefined date time part");
            }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Part", this.Part.ToString());
            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            string partText = xmlNavigator.GetAttribute("Part", "");
            if (!string.IsNullOrEmpty(partText))
            {
                this.part = (DateTimePart)Enum.Parse(typeof(DateTimePart), partText);
            }
        }
    }

}
