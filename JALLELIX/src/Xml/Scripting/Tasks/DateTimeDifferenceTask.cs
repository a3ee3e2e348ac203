using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
    /// Represents the DateDifference task.
	/// </summary>
	public class DateTimeDifferenceTask : TaskCollection, ITask
	{
		/// <summary>
        /// Defines difference parts.
		/// </summary>
		public enum DateTimePart
		{
            /// <summary>
            /// Defines difference by second.
            /// </summary>
			Second,

            /// <summary>
            /// Defines difference by minute.
            /// </summary>
			Minute,

            /// <summary>
            /// Defines difference by hour.
            /// </summary>
			Hour,

            /// <summary>
            /// Defines difference by day.
            /// </summary>
			Day
		}

        private DateTimePart part;

        /// <summary>
        /// Gets or sets difference part.
        /// </summary>
		public DateTimePart Part
		{
			get	{ return this.part; }
			set	{ this.part = value; }
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeDifferenceTask"/> class.
        /// </summary>
        public DateTimeDifferenceTask(Project project)
            : base("DateTimeDifference", project)
        {
        }


		public new object Execute(JALLELIX.Xml.Scripting.Scope scope)
		{
			// Exactly two child tasks are required: the first date minus the second.
			if (this.Count != 2)
			{
				throw new ScriptingException(Strings.InvalidDateDifferenceStatement);
			}	

			object day1Obj = base[0].Execute(scope);
			object day2Obj = base[1].Execute(scope);

			DateTime day1 = Scope.ConvertToDate(day1Obj, CultureInfo.InvariantCulture); 
			DateTime day2 = Scope.ConvertToDate(day2Obj, CultureInfo.InvariantCulture); 

			TimeSpan difference = day1 - day2;
			// The Total values are fractional doubles. For example, 90 seconds in Minute mode
			// gives 1.5, and the result is negative when the first date is earlier.
			switch (this.part)
			{
				case DateTimePart.Second:
					return difference.TotalSeconds;
				case DateTimePart.Minute:
					return difference.TotalMinutes;
				case DateTimePart.Hour:
					return difference.TotalHours;
				case DateTimePart.Day:
					return difference.TotalDays;
				default:
					throw new ScriptingException("Invalid date time part");
			}
		}

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            string partText = xmlNavigator.GetAttribute("Part", "");
            if (!string.IsNullOrEmpty(partText))
            {
                // Part parsing is case-sensitive, and Part stays Second when the attribute is
                // absent.
                this.part = (DateTimePart)Enum.Parse(typeof(DateTimePart), partText);
            }
        }
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Part", this.part.ToString());
            base.XmlCompileCore(writer, options);
        }
	}
}
