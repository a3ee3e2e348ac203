namespace JALLELIX.ESign.License
{
	/// <summary>
	/// Checks the operation numbers that allow certificate administration on a PKCS#11 token, and
	/// keeps its state in a settings string.
	/// </summary>
	/// <remarks>
	/// The vendor's numbering scheme is not in this code, so no number is accepted and the state
	/// is kept as it was loaded.
	/// </remarks>
	public static class Numerator
	{
		private static string settings;

		/// <summary>
		/// Loads the state saved by <see cref="SaveSettings"/>.
		/// </summary>
		public static void LoadSettings(string value)
		{
			settings = value;
		}

		/// <summary>
		/// Returns whether the operation number is accepted.
		/// </summary>
		public static bool ValidateNumber(double number)
		{
			return false;
		}

		/// <summary>
		/// Returns the state to store in the settings.
		/// </summary>
		public static string SaveSettings()
		{
			return settings;
		}
	}
}
