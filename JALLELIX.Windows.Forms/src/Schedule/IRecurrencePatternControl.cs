using System;
using JALLELIX.Schedule;

namespace JALLELIX.Windows.Forms.Schedule
{
	/// <summary>
	/// Provides the methods that must be implemented by all controls
	/// able to edit the recurrence pattern of a <see cref="DateSchedule"/>.
	/// </summary>
	public interface IRecurrencePatternControl
	{
		/// <summary>
		/// Sets the value of the recurrence pattern.
		/// </summary>
		/// <param name="fromValue">A <see cref="RecurrencePattern"/> instance.</param>
		void SetValue(RecurrencePattern fromValue);

		/// <summary>
		/// Gets the value of the control.
		/// </summary>
		RecurrencePattern Value{ get; }

		/// <summary>
		/// Determines whether the user entered a valid value.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the value entered is considered as valid; otherwise, <c>false</c>.
		/// </returns>
		bool Validate();

		/// <summary>
		/// Gets the display name of the control.
		/// </summary>
		string DisplayName { get; }		

		/// <summary>
		/// Gets the type of a supported <see cref="RecurrencePattern"/>.
		/// </summary>
		/// <value>The type of a supported <see cref="RecurrencePattern"/>.</value>
		Type SupportedRecurrenceType { get; }
	}
}
