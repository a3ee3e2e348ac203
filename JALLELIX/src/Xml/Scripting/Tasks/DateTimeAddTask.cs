/*
 * Adds a whole number of one calendar or clock unit to a date. It needs exactly two child tasks:
 * the first gives the date and the second the amount, and both are converted with the invariant
 * culture. The unit is read from and written to the Part attribute.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{

	public class DateTimeAddTask : TaskCollection, ITask
	{
		public enum DateTimePart
		{
			Second,
			Minute,
			Hour,
			Day,
			Month,
			Year
		}
		/// <summary>
		/// Defaults to Second, the first enum member, when no Part attribute is given.
		/// </summary>
		private DateTimePart part;
		public DateTimePart Part
		{
			get	{ return this.part; }
			set	{ this.part = value; }
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeAddTask"/> class.
        /// </summary>
        public DateTimeAddTask(Project project)
            : base("DateTimeAdd", project)
        {
        }

		public new object Execute(JALLELIX.Xml.Scripting.Scope scope)
		{
			// Any other number of children, including zero, fails before either child runs.
			if (this.Count != 2)
			{
				throw new ScriptingException(Strings.InvalidDateAddStatement);
			}
			
			object dateTimeObj = base[0].Execute(scope);
			object valueObj = base[1].Execute(scope);

			DateTime dateTime = Scope.ConvertToDate(dateTimeObj, CultureInfo.InvariantCulture); 
			int value = Scope.ConvertToInt(valueObj, CultureInfo.InvariantCulture); 

			// A negative value subtracts. For Month, the 31st plus 1 lands on the last day of a
			// shorter next month, because AddMonths clamps the day.
			switch (this.part)
			{
				case DateTimePart.Second:
					dateTime = dateTime.AddSeconds(value);
					break;
				case DateTimePart.Minute:
					dateTime = dateTime.AddMinutes(value);
					break;
				case DateTimePart.Hour:
					dateTime = dateTime.AddHours(value);
					break;
				case DateTimePart.Day:
					dateTime = dateTime.AddDays(value);
					break;
				case DateTimePart.Month:
					dateTime = dateTime.AddMonths(value);
					break;
				case DateTimePart.Year:
					dateTime = dateTime.AddYears(value);
					break;
				default:
					throw new ScriptingException("Undefined date time part");
			}

			return dateTime;
		}


        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            string partText = xmlNavigator.GetAttribute("Part", "");
            if (!string.IsNullOrEmpty(partText))
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not a member.
                this.part = (DateTimePart)Enum.Parse(typeof(DateTimePart), partText);
            }
        }
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Part", this.Part.ToString());
            base.XmlCompileCore(writer, options);
        }
	}
}
