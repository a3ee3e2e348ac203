using System;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// Provides a default exception handler that allows the user to send a bug report
	/// to a specified web site.
	/// </summary>
	public static class ExceptionHandler
	{
		/// <summary>
		/// Used by every later Handle call. Null or empty leaves the send-report box disabled.
		/// </summary>
		private static string reportUrl;

		/// <summary>
		/// Sets the report URI to use when reporting bugs to the web site.
		/// </summary>
		/// <param name="url">URI to the web site.</param>
		public static void SetReportingUrl(string url)
		{
			reportUrl = url;
		}

		/// <summary>
		/// Handles an exception and shows an exception dialog.
		/// </summary>
		/// <param name="owner">Any object that implements IWin32Window that represents the top-level window that will own the modal dialog box.</param>
		/// <param name="ex">The exception to handle.</param>
		public static void Handle(IWin32Window owner, Exception ex)
		{
			if (ex == null)
				throw new ArgumentNullException("ex");

			// Matched by full type name, so no reference to that assembly is needed. Subclasses of
			// that exception do not match and get the exception dialog.
			if (ex.GetType().FullName == "JALLELIX.Security.AccessControl.AccessDeniedException")
			{
				MessageWindow.ShowLocalized(owner, "Error_", "AccessDenied", "AccessDeniedTitle", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				// The dialog is disposed as soon as the modal call returns.
				using (ExceptionDialog dlg = new ExceptionDialog())
				{
					dlg.ErrorReportingUrl = reportUrl;
					dlg.ShowDialog(owner, ex);
				}
			}
		}
	}
}
