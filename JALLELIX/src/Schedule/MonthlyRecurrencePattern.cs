/*
 * Computes monthly occurrences at StartTime on a chosen day of every Nth month. The day is either
 * a fixed day number clamped to the month's length, or, when that number is 0 or less, a sequence
 * and day type such as the last weekday, resolved by DateHelper.GetDayOfMonth. GetFirstOccurence
 * and GetNextOccurence both find the day through GetSpecifiedDayInMonth. The first occurrence
 * stays in the start month when that day is not yet past, and each next occurrence jumps to the
 * 1st of a later month.
 */
using System;
using System.Globalization;

namespace JALLELIX.Schedule
{
	[Serializable]
	public class MonthlyRecurrencePattern : RecurrencePattern
	{
		int recurEveryDayNumber;
		int recurEveryMonthNumber;
		DateSequence recurEveryDateSequence;
		DayType recurEveryDayType;

		public MonthlyRecurrencePattern()
		{
			// By default, today's day of the month selects the fixed-day mode.
			this.recurEveryDayNumber = DateTime.Now.Day;
			this.recurEveryMonthNumber = 1;
		}

		public int RecurEveryDayNumber
		{
			get { return this.recurEveryDayNumber; }
			set { this.recurEveryDayNumber = value; }
		}

		public int RecurEveryMonthNumber
		{
			get { return this.recurEveryMonthNumber; }
			set { this.recurEveryMonthNumber = value; }
		}

		public DateSequence RecurEveryDateSequence
		{
			get { return this.recurEveryDateSequence; }
			set { this.recurEveryDateSequence = value; }
		}

		public DayType RecurEveryDayType
		{
			get { return this.recurEveryDayType; }
			set { this.recurEveryDayType = value; }
		}

		protected override DateTime GetFirstOccurence()
		{
			DateTime date = this.StartDate.Date + this.StartTime;
			DateTime tmpDate = GetSpecifiedDayInMonth(date);
			
			// With day number 15, StartDate 20 March gives a difference of -5, so the first
			// occurrence becomes 15 April; StartDate 10 March gives 5 and 15 March.
			int difference = tmpDate.Day - date.Day;
			if(difference > 0) {
				date = date.AddDays(difference);
			}
			if(difference < 0) {
				date = GetNextOccurence(date);
			}
			
			return date;
		}

		protected override DateTime GetNextOccurence(DateTime previousOccurence)
		{
			// Month numbers of 0 or less count as 1; the result is the 1st of the target month at
			// previousOccurence's time of day.
			DateTime monthStart = DateHelper.GetStartOfNextMonth(previousOccurence, this.recurEveryMonthNumber > 1 ? this.recurEveryMonthNumber : 1);
			DateTime tmpDate = GetSpecifiedDayInMonth(monthStart);
			
			// monthStart is day 1, so difference is never negative. Day number 31 from 1 February
			// in a non-leap year gives 28 February, a difference of 27.
			int difference = tmpDate.Day - monthStart.Day;
			if(difference > 0) {
				if(difference <= DateTime.DaysInMonth(monthStart.Year, monthStart.Month)) {
					monthStart = monthStart.AddDays(difference);
				}
				else {
					monthStart = GetNextOccurence(monthStart);
				}
			}
			
			return monthStart;
		}

		private DateTime GetSpecifiedDayInMonth(DateTime date)
		{
			if(this.recurEveryDayNumber > 0) {
				// A day number past the end of this month, for example 31 in April, uses the
				// last day of the month.
				return new DateTime(date.Year, date.Month, Math.Min(this.recurEveryDayNumber, DateTime.DaysInMonth(date.Year, date.Month))).Add(date.TimeOfDay);
			}
			return DateHelper.GetDayOfMonth(date.Year, date.Month, this.recurEveryDateSequence, this.recurEveryDayType).Add(date.TimeOfDay);
		}

		#region XML Serialization members

		protected override string XmlNodeName
		{
			get
			{
				return "MonthlyRecurrencePattern";
			}
		}

		protected override void XmlCompileCore(System.Xml.XmlWriter writer, JALLELIX.Xml.XmlSerializationOptions options)
		{
			base.XmlCompileCore(writer, options);
			writer.WriteAttributeString("RecurEveryDayNumber", this.recurEveryDayNumber.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("RecurEveryMonthNumber", this.recurEveryMonthNumber.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("RecurEveryDateSequence", this.recurEveryDateSequence.ToString());
			writer.WriteAttributeString("RecurEveryDayType", this.recurEveryDayType.ToString());
		}

		protected override void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
		{
			base.XmlParseCore(xmlNavigator);

			string text = xmlNavigator.GetAttribute("RecurEveryDayNumber", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.recurEveryDayNumber = Int32.Parse(text, CultureInfo.InvariantCulture);
			}
			else {
				// A missing day number sets 0, which switches to the sequence and day type.
				this.recurEveryDayNumber = 0;
   			}

			text = xmlNavigator.GetAttribute("RecurEveryMonthNumber", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.recurEveryMonthNumber = Int32.Parse(text, CultureInfo.InvariantCulture);
			}
			else {
				this.recurEveryMonthNumber = 0;
   			}
			
			// A missing attribute reads as an empty string, which Enum.Parse rejects with an
			// exception.
			text = xmlNavigator.GetAttribute("RecurEveryDateSequence", string.Empty);
			this.recurEveryDateSequence =(DateSequence)Enum.Parse(typeof(DateSequence), text);
			
			text = xmlNavigator.GetAttribute("RecurEveryDayType", string.Empty);
			this.recurEveryDayType = (DayType) Enum.Parse(typeof(DayType), text);
		}

		#endregion
	}
}
