using System;
using System.Globalization;

namespace JALLELIX
{
	/// <summary>
	/// Step in a relative date expression.
	/// </summary>
	[Serializable]
	public class RelativeDateStep
	{
		private delegate DateTime AddDateUnitHandler(DateTime date, Calendar calendar);

		/// <summary>
		/// Last whole second of a day. Sub-second parts are not set.
		/// </summary>
		private static readonly TimeSpan EndOfDay = new TimeSpan(23, 59, 59);
		private int stepCount;
		private TimeUnit unit;
		private RelativeDateStepType type;

		/// <summary>
		/// Creates a new RealtiveDateStep instance.
		/// </summary>
		public RelativeDateStep()
		{
		}

		/// <summary>
		/// Creates a new RealtiveDateStep instance.
		/// </summary>
		public RelativeDateStep(int stepCount, TimeUnit unit, RelativeDateStepType type)
		{
			this.stepCount = stepCount;
			this.unit = unit;
			this.type = type;
		}

		/// <summary>
		/// Gets or sets the number of steps.
		/// </summary>
		public int StepCount
		{
			get { return this.stepCount; }
			set { this.stepCount = value; }
		}

		/// <summary>
		/// Gets or sets the unit of the step.
		/// </summary>
		public TimeUnit Unit
		{
			get { return this.unit; }
			set { this.unit = value; }
		}

		/// <summary>
		/// Gets or sets the type of the step.
		/// </summary>
		public RelativeDateStepType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		/// <summary>
		/// Moves the date by StepCount units, then snaps it to the start or end of that unit. Any
		/// other Type leaves the shifted value as is, and a Unit not listed returns the date
		/// unchanged. The provider must supply a DateTimeFormatInfo, because its Calendar and
		/// FirstDayOfWeek decide month, week and year bounds.
		/// </summary>
		internal DateTime Add(DateTime date, IFormatProvider provider)
		{
			DateTimeFormatInfo dateFormat = (DateTimeFormatInfo)provider.GetFormat(typeof(DateTimeFormatInfo));

			switch (unit)
			{
				case TimeUnit.Day:
					date = AddDays(date);
					break;

				case TimeUnit.Hour:
					date = AddHours(date);
					break;

				case TimeUnit.Minute:
					date = AddMinutes(date);
					break;

				case TimeUnit.Month:
					date = AddMonths(date, dateFormat);
					break;

				case TimeUnit.Second:
					date = AddSeconds(date);
					break;

				case TimeUnit.Week:
					date = AddWeeks(date, dateFormat);
					break;

				case TimeUnit.Year:
					date = AddYears(date, dateFormat);
					break;

			}
			return date;
		}

		private DateTime AddYears(DateTime date, DateTimeFormatInfo dateFormat)
		{
			// DateTime.AddYears clamps Feb 29 to Feb 28 in a non-leap year.
			date = date.AddYears(this.stepCount);

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					// Going back DayOfYear - 1 days lands on the first day of the year. Example:
					// day 45 goes back 44 days.
					date = date.AddDays(-date.DayOfYear + 1).Date;
					break;

				case RelativeDateStepType.End:
					// Example: a 366-day year at day 60 adds 306 days, landing on day 366.
					int daysInYear = dateFormat.Calendar.GetDaysInYear(date.Year);
					date = date.AddDays(daysInYear - date.DayOfYear).Date;
					date = date.Add(EndOfDay);
					break;
			}

			return date;
		}

		private DateTime AddWeeks(DateTime date, DateTimeFormatInfo dateFormat)
		{
			// A week step is always 7 days, so the weekday is kept before snapping.
			date = date.AddDays(7 * this.stepCount);

			DayOfWeek dayOfWeek;

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					// Walks backwards to the culture's first day of the week, at most six days. A
					// date already on that day stays put.
					dayOfWeek = dateFormat.Calendar.GetDayOfWeek(date);
					while (dayOfWeek != dateFormat.FirstDayOfWeek)
					{
						date = date.AddDays(-1);
						dayOfWeek = dateFormat.Calendar.GetDayOfWeek(date);
					}

					date = date.Date;
					break;

				case RelativeDateStepType.End:
					// Step one day first so a date already on the first day of the week moves into
					// the next week. The walk then stops at the next first day, and going back one
					// day gives this week's last day. Example with Monday first: Wednesday goes to
					// next Monday, then to Sunday 23:59:59.
					date = date.AddDays(1);
					dayOfWeek = dateFormat.Calendar.GetDayOfWeek(date);
					while (dayOfWeek != dateFormat.FirstDayOfWeek)
					{
						date = date.AddDays(1);
						dayOfWeek = dateFormat.Calendar.GetDayOfWeek(date);
					}

					date = date.Date.AddDays(-1);
					date = date.Add(EndOfDay);
					break;
			}

			return date;
		}

		private DateTime AddSeconds(DateTime date)
		{
			date = date.AddSeconds(this.stepCount);

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					date = date.AddMilliseconds(-date.Millisecond);
					break;

				case RelativeDateStepType.End:
					date = date.AddMilliseconds(100 - date.Millisecond);
					break;
			}

			return date;
		}

		private DateTime AddMonths(DateTime date, DateTimeFormatInfo dateFormat)
		{
			// DateTime.AddMonths clamps the day to the target month's length. For example, Jan 31
			// plus one month gives Feb 28 or 29.
			date = date.AddMonths(this.stepCount);

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					date = date.Date;
					date = date.AddDays(-date.Day + 1);
					break;

				case RelativeDateStepType.End:
					date = date.Date;
					// Example: a 29-day February with Day 10 adds 19 days.
					date = date.AddDays(dateFormat.Calendar.GetDaysInMonth(date.Year, date.Month) - date.Day);
					date = date.Add(EndOfDay);
					break;
			}

			return date;
		}

		private DateTime AddMinutes(DateTime date)
		{
			date = date.AddMinutes(this.stepCount);

			TimeSpan span;

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					span = new TimeSpan(0, 0, date.Second);
					date = date.Subtract(span);
					break;

				case RelativeDateStepType.End:
					span = new TimeSpan(0, 0, 59 - date.Second);
					date = date.Add(span);
					break;
			}

			return date;
		}

		private DateTime AddHours(DateTime date)
		{
			date = date.AddHours(this.stepCount);
			TimeSpan span;

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					span = new TimeSpan(0, date.Minute, date.Second);
					date = date.Subtract(span);
					break;

				case RelativeDateStepType.End:
					span = new TimeSpan(0, 0, 59 - date.Minute, 59 - date.Second, 100 - date.Millisecond);
					date = date.Add(span);
					break;
			}

			return date;
		}

		private DateTime AddDays(DateTime date)
		{
			date = date.AddDays(this.stepCount);

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					date = date.Date;
					break;

				case RelativeDateStepType.End:
					date = date.Date.Add(EndOfDay);
					break;
			}

			return date;
		}

		/// <summary>
		/// Returns the string representation of the RelativeDateStep using the given format provider.
		/// </summary>
		public string ToString(IFormatProvider provider)
		{
			string toReturn = "";

			switch (this.type)
			{
				case RelativeDateStepType.Beginning:
					toReturn = "B.";
					break;

				case RelativeDateStepType.End:
					toReturn = "E.";
					break;
			}

			toReturn += this.stepCount.ToString(provider);
			toReturn += ".";
			toReturn += this.unit.ToString();

			return toReturn;
		}

		/// <summary>
		/// Returns string representation of the RelativeDateStep.
		/// </summary>
		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts the specified string representation of an RelativeDateStep to its RelativeDateStep equivalent.
		/// </summary>
		/// <param name="value">A string containing an RelativeDateStep to convert.</param>
		/// <returns>A RelativeDateStep equivalent to the RelativeDateStep contained in s.</returns>
		/// <remarks>This method uses the default CurrentCulture format provider.</remarks>
		public static RelativeDateStep Parse(string value)
		{
			return RelativeDateStep.Parse(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts the specified string representation of an RelativeDateStep to its RelativeDateStep equivalent.
		/// </summary>
		/// <param name="value">A string containing an RelativeDateStep to convert.</param>
		/// <param name="provider">An IFormatProvider that supplies culture-specific formatting information about value.</param>
		/// <returns>A RelativeDateStep equivalent to the RelativeDateStep contained in s.</returns>
		public static RelativeDateStep Parse(string value, IFormatProvider provider)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			RelativeDateStep toReturn = new RelativeDateStep();

			// Tokens are classified by content, not position, and a later token overwrites an
			// earlier one. Parts left out keep the defaults of the parameterless constructor. A
			// token that is neither B, E nor an integer goes to Enum.Parse, which throws for
			// unknown names, including the empty token from an empty string.
			string[] subValues = value.Split('.');

			foreach (string subValue in subValues)
			{
				if (subValue == "B")
				{
					toReturn.type = RelativeDateStepType.Beginning;
				}
				else if (subValue == "E")
				{
					toReturn.type = RelativeDateStepType.End;
				}
				else
				{
					int stepCount;
					// Uses the same provider as ToString(provider), so culture-specific signs
					// round-trip.
					if (Int32.TryParse(subValue, NumberStyles.Integer, provider, out stepCount))
					{
						toReturn.stepCount = stepCount;
					}
					else
					{
						toReturn.unit = (TimeUnit)Enum.Parse(typeof(TimeUnit), subValue);
					}
				}
			}

			return toReturn;
		}
	}
}
