namespace JALLELIX.Evnotia.WinControls
{
	using System;

	/// <summary>
	/// Checks file names that travel to the server and back as part of a URL.
	/// </summary>
	public static class UrlHelper
	{
		/// <summary>
		/// The longest URL path segment a web server takes by default (HTTP.sys UrlSegmentMaxLength).
		/// </summary>
		private const int maxEncodedLength = 260;

		/// <summary>
		/// True when the URL-encoded text fits in one URL path segment. Each non-ASCII character
		/// takes up to six characters once encoded (two UTF-8 bytes, each as %XX).
		/// </summary>
		public static bool IsLengthValid(string text)
		{
			return Uri.EscapeDataString(text).Length <= maxEncodedLength;
		}
	}
}
