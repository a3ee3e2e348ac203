/*
 * Computes a daily recurrence at the pattern's StartTime, stepping every recurEvery days, to the
 * next weekday, or to the next Saturday or Sunday. RecurrencePattern's occurrence loops call
 * GetFirstOccurence once and then call GetNextOccurence on each result. DateHelper does the
 * weekday and weekend stepping. The interval and mode are stored as two extra XML attributes after
 * the base ones.
 */
using System;
using System.Globalization;

namespace JALLELIX.Schedule
{
	/// <summary>
	///    Descriptor for daily recurring pattern.
	/// </summary>
	[Serializable]
	public class DailyRecurrencePattern : RecurrencePattern
	{
		int recurEvery;
		DailyRecurrenceType type;

		/// <summary>
		///    Default parameterless constructor. Sets daily pattern to recur every day.
		/// </summary>
		public DailyRecurrencePattern()
		{
			// type keeps its default, ByInterval, which is the first member, so a new pattern
			// recurs every day.
			this.recurEvery = 1;
		}

		/// <summary>
		///    Determines daily recurring interval if pattern recurs every days or hours.
		/// </summary>
		public int RecurEvery
		{
			get { return this.recurEvery; }
			set { this.recurEvery = value; }
		}

		public DailyRecurrenceType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		protected override DateTime GetFirstOccurence()
		{
			// Example: StartDate Wednesday 14:00 with StartTime 09:00 gives Wednesday 09:00, which
			// is earlier than StartDate, so the first occurrence is the following one, Thursday
			// 09:00 for an interval of 1.
			DateTime date = this.StartDate.Date + this.StartTime;
			
			if(date < this.StartDate) {
				return GetNextOccurence(date);
			}

			if(this.Type == DailyRecurrenceType.ByWeekdays && !DateHelper.IsWeekday(date)) {
				return GetNextOccurence(date);
			}

			if(this.Type == DailyRecurrenceType.ByWeekendDays && !DateHelper.IsWeekendDay(date)) {
				return GetNextOccurence(date);
			}

			return date;
		}

		protected override DateTime GetNextOccurence(DateTime previousOccurence)
		{
			if(this.Type == DailyRecurrenceType.ByInterval) {
				// AddDays keeps the time of day; for ByWeekdays, Friday 09:00 steps to Monday
				// 09:00 the same way.
				return previousOccurence.AddDays(this.recurEvery);
			}
			
			if(this.Type == DailyRecurrenceType.ByWeekdays) {
				return DateHelper.GetNextWeekday(previousOccurence);
			}

			return DateHelper.GetNextWeekendday(previousOccurence);
		}
		
		public enum DailyRecurrenceType
		{
			ByInterval,
			ByWeekdays,
			ByWeekendDays
		}

		#region XML Serialization members

		protected override string XmlNodeName
		{
			get
			{
				return "DailyRecurrencePattern";
			}
		}

		protected override void XmlCompileCore(System.Xml.XmlWriter writer, JALLELIX.Xml.XmlSerializationOptions options)
		{
			base.XmlCompileCore(writer, options);
			writer.WriteAttributeString("RecurEvery", this.recurEvery.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Type", this.type.ToString());
		}

		protected override void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
		{
			base.XmlParseCore(xmlNavigator);

			string text = xmlNavigator.GetAttribute("RecurEvery", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.recurEvery = Int32.Parse(text, CultureInfo.InvariantCulture);
			}
			else {
				// A missing RecurEvery attribute sets an interval of 0.
				this.recurEvery = 0;
   			}
			
			text = xmlNavigator.GetAttribute("Type", string.Empty);
			if(string.IsNullOrEmpty(text)) {
				throw new Exception(string.Format("Type attribute not set on DailyRecurrencePattern!"));
			}
			this.type = (DailyRecurrenceType) Enum.Parse(typeof(DailyRecurrenceType), text);
		}

		#endregion
	}
}
