using System;
using System.Collections.Generic;
using System.Globalization;
using JALLELIX.Xml;

namespace JALLELIX.Schedule
{
	/// <summary>
	///    Base class for recurrence pattern definitions.
	/// </summary>
	[Serializable]
	public class RecurrencePattern : IXmlSerializable
	{
		DateTime startDate;
		DateTime? endDate;
		int endAfterOccurences;
		TimeSpan startTime;
		TimeSpan duration;

		/// <summary>
		///    Default parameterless constructor.
		///    Sets start date to current time and duration to 30 minutes.
		/// </summary>
		public RecurrencePattern()
			: this(DateTime.Now)
		{
		}

		/// <summary>
		/// Rounds the time of day up to the next half hour. Example: 10:10 gives 10:30 and 10:40
		/// gives 11:00. StartTime is set only when the hour is below 23; otherwise it stays zero.
		/// </summary>
		public RecurrencePattern(DateTime start)
		{
			this.startDate = start.Date;
			int minutes = start.Minute;
			int hours = start.Hour;
			if(minutes > 0 && minutes < 30) {
				minutes = 30;
			}
			else if(minutes > 30) {
				minutes = 0;
				++hours;
				if(hours > 23) {
					hours = 0;
				}
			}
			if(start.Hour < 23) {
				this.StartTime = new TimeSpan(hours, minutes, 0);
			}
			this.Duration = new TimeSpan(0, 30, 0);
		}

		/// <summary>
		///    Gets or sets the date this recurrence is applied from.
		/// </summary>
		public DateTime StartDate
		{
			get { return this.startDate; }
			set { this.startDate = value; }
		}

		/// <summary>
		///    Gets or sets the last date of the recurrence.
		/// </summary>
		public DateTime? EndDate
		{
			get { return this.endDate; }
			set { this.endDate = value; }
		}

		/// <summary>
		///    Gets or sets the maximum of the occurences.
		/// </summary>
		/// <remarks>
		///    If this is set to some value higher than 0, EndDate value is ignored.
		/// </remarks>
		public int EndAfterOccurences
		{
			get { return this.endAfterOccurences; }
			set { this.endAfterOccurences = value; }
		}

		/// <summary>
		///    Gets or sets the starting time of the day for the occurence.
		/// </summary>
		public TimeSpan StartTime
		{
			get { return this.startTime; }
			set { this.startTime = value; }
		}

		/// <summary>
		///    Gets or sets the duration of the schedule occurence.
		/// </summary>
		public TimeSpan Duration
		{
			get { return this.duration; }
			set { this.duration = value; }
		}

		protected virtual string XmlNodeName
		{
			get { return "RecurrencePattern"; }
		}

		public virtual bool IsValid
		{
			get { return true; }
		}

		/// <summary>
		///    Gets array of <seealso cref="DateTime"/> occurences in given time frame.
		/// </summary>
		/// <remarks>
		///    This method can return empty array.
		/// </remarks>
		/// <param name="startDate">Starting time.</param>
		/// <param name="endDate">Ending time.</param>
		/// <param name="includeOverlappingRecurrences">Determines whether to include the recurrence that could have started before, but could end within the given time frame.</param>
		/// <returns>Array of DateTime instances.</returns>
		public DateTime[] GetOccurences(DateTime startDate, DateTime endDate, bool includeOverlappingRecurrences)
		{
			if(!this.IsValid) {
				throw new InvalidOperationException("Recurrence pattern is invalid");
			}

			DateTime actualStartDate = startDate;

			// first we must subtract duration time, if we want to include all recurrences that overlap given time frame.
			if(includeOverlappingRecurrences) {
				// Example: with a 30 minute duration and a window starting at 10:00, an occurrence
				// at 9:45 is still returned.
				actualStartDate = actualStartDate.Subtract(this.duration);
			}

			// if modified start date happens to be smaller than actual recurrence start date, it must be set to minimum.
			if(actualStartDate < this.startDate) {
				actualStartDate = this.startDate;
			}

			// if ending occurance count is set, we must calculate all occurences regardless of ending time.
			if(this.endAfterOccurences > 0) {
				// EndAfterOccurences has priority, and EndDate is not used at all on this path.
				return GetOccurencesInternalByOccurenceCount(actualStartDate, endDate);
			}

			// else check whether ending date is defined and whether is lower than give endDate parameter
			DateTime localEndDate = endDate;
			if(this.EndDate.HasValue) {
				if(localEndDate > EndDate.Value) {
					localEndDate = EndDate.Value;
				}
			}

			// return all occurences in "correct" time frame.
			return GetOccurencesInternal(actualStartDate, localEndDate);
		}

		protected virtual DateTime[] GetOccurencesInternal(DateTime startDate, DateTime endDate)
		{
			List<DateTime> occurences = new List<DateTime>();
			// Iteration always starts from the first occurrence, so long patterns walk the whole
			// history. Occurrences before startDate are counted but not returned.
			for(DateTime tmpDateTime = this.GetFirstOccurence(); tmpDateTime <= endDate; tmpDateTime = this.GetNextOccurence(tmpDateTime)) {
				if(tmpDateTime >= startDate) {
					occurences.Add(tmpDateTime);
				}
			}

			return occurences.ToArray();
		}
		
		protected virtual DateTime[] GetOccurencesInternalByOccurenceCount(DateTime startDate, DateTime endDate)
		{
			List<DateTime> occurences = new List<DateTime>();
			DateTime tmpDateTime = GetFirstOccurence();
			// Counts generated occurrences, including those before startDate. Example:
			// EndAfterOccurences 3 yields at most the first three occurrences of the pattern.
			int counter = 1;
			while(tmpDateTime <= endDate) {
				if(tmpDateTime >= startDate) {
					occurences.Add(tmpDateTime);
				}
				tmpDateTime = GetNextOccurence(tmpDateTime);
				++counter;
				if(counter > this.EndAfterOccurences) {
					break;
				}
			}

			return occurences.ToArray();
		}

		/// <summary>
		/// Base pattern: occurrences are spaced Duration apart, starting Duration after StartDate.
		/// </summary>
		protected virtual DateTime GetFirstOccurence()
		{
			return StartDate.Add(Duration);
		}

		protected virtual DateTime GetNextOccurence(DateTime previousOccurence)
		{
			return previousOccurence.Add(this.Duration);
		}

		public DateTime GetNext(DateTime previous)
		{
			return GetNextOccurence(previous);
		}

		#region XML Serialization members

		/// <summary>
		///    Takes all values from current instance and copies values to 'destination' parameter.
		/// </summary>
		/// <param name="destination">Another instance to copy values to.</param>
		public void CopyTo(RecurrencePattern destination)
		{
			if(destination == null) {
				throw new ArgumentNullException("destination");
			}
			destination.Duration = this.Duration;
			destination.EndAfterOccurences = this.EndAfterOccurences;
			destination.EndDate = this.EndDate;
			destination.StartDate = this.StartDate;
			destination.StartTime = this.StartTime;
		}

		/// <summary>
		///	   Writes this instance in valid Xml and writes it using passed <paramref name="writer"/> parameter.
		/// </summary>
		/// <remarks>
		///	   Make sure to include all values that will be required to fully restore the compiled instance.
		/// </remarks>
		/// <param name="writer">Stream to write the instance.</param>
		/// <param name="options">Options to alter base serialization process.</param>
		public void XmlCompile(System.Xml.XmlWriter writer, XmlSerializationOptions options)
		{
			if(writer == null) {
				throw new ArgumentNullException("writer");
			}

			writer.WriteStartElement(this.XmlNodeName);
			XmlCompileCore(writer, options);
			writer.WriteEndElement();
		}

		protected virtual void XmlCompileCore(System.Xml.XmlWriter writer, XmlSerializationOptions options)
		{
			// Dates are written as UTC in a fixed format, and the parse below reads them with
			// AssumeUniversal.
			writer.WriteAttributeString("StartDate", this.startDate.ToUniversalTime().ToString("yyyy.MM.dd HH:mm:ss"));
			if(this.endDate.HasValue) {
				writer.WriteAttributeString("EndDate", this.endDate.Value.ToUniversalTime().ToString("yyyy.MM.dd HH:mm:ss"));
			}
			// A count of zero is left out, so it reads back as the field default of 0.
			if(this.endAfterOccurences != 0) {
				writer.WriteAttributeString("EndAfterOccurences", this.endAfterOccurences.ToString(CultureInfo.InvariantCulture));
			}
			writer.WriteAttributeString("StartTime", this.startTime.ToString());
			writer.WriteAttributeString("Duration", this.duration.ToString());
		}

		/// <summary>
		///	   Adjust property values according to parsed values.
		/// </summary>
		/// <param name="xmlNavigator"></param>
		public void XmlParse(System.Xml.XPath.XPathNavigator xmlNavigator)
		{
			if(xmlNavigator == null) {
				throw new ArgumentNullException("xmlNavigator");
			}
			XmlParseCore(xmlNavigator);
		}

		protected virtual void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
		{
			string text = xmlNavigator.GetAttribute("StartDate", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				// The result is converted to local time, the counterpart of the ToUniversalTime
				// call on write.
				this.startDate = DateTime.ParseExact(text, "yyyy.MM.dd HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal);
			}
			text = xmlNavigator.GetAttribute("EndDate", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.endDate = DateTime.ParseExact(text, "yyyy.MM.dd HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal);
			}
			// Absent attributes leave the current field values unchanged; no resetting happens.
			text = xmlNavigator.GetAttribute("EndAfterOccurences", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.endAfterOccurences = Int32.Parse(text, CultureInfo.InvariantCulture);
			}
			text = xmlNavigator.GetAttribute("StartTime", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				// TimeSpan.ToString output round-trips through TimeSpan.Parse.
				this.startTime = TimeSpan.Parse(text);
			}
			text = xmlNavigator.GetAttribute("Duration", string.Empty);
			if(!string.IsNullOrEmpty(text)) {
				this.duration = TimeSpan.Parse(text);
			}
		}

		#endregion
	}
}
