/*
 * Holds one schedule's subject, body, date range and recurrence pattern as plain properties with
 * no logic.
 */
using System;

namespace JALLELIX.Schedule
{
	[Serializable]
	public class Schedule
	{
		DateTime startDate;
		DateTime? endDate;

		/// <summary>
		/// The schedule's own StartDate and EndDate are stored apart from this pattern's, and
		/// nothing here keeps the two in step.
		/// </summary>
		RecurrencePattern recurrence;

		string body;
		string subject;
		
		public DateTime StartDate
		{
			get { return this.startDate; }
			set { this.startDate = value; }
		}

		public DateTime? EndDate
		{
			get { return this.endDate; }
			set { this.endDate = value; }
		}

		public RecurrencePattern Recurrence
		{
			get { return this.recurrence; }
			set { this.recurrence = value; }
		}

		public string Body
		{
			get { return this.body; }
			set{ this.body = value; }
		}

		public string Subject
		{
			get { return this.subject; }
			set { this.subject = value; }
		}
	}
}
