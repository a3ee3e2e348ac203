using System;
using System.ComponentModel;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// <see cref="EventArgs"/> for an event where an error can occur and 
	/// an error message can be associated with the event.
	/// </summary>
	public class ErrorEventArgs : CancelEventArgs
	{
		private string errorMessage;

		/// <summary>
		/// Gets or sets the an error message is the event is cancelled.
		/// </summary>
		/// <value>A <see cref="String"/> that contains the error.</value>
		public string ErrorMessage
		{
			// InputDialog shows this message only when Cancel is true and the message is not
			// empty.
			get { return errorMessage; }
			set { errorMessage = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorEventArgs"/> class.
		/// </summary>
		public ErrorEventArgs()
		{
		}
	}
}
