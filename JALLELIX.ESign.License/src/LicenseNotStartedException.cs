using System;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// Thrown when the licence for the certificate has not started yet.
	/// </summary>
	public class LicenseNotStartedException : System.ComponentModel.LicenseException
	{
		public LicenseNotStartedException(Type type, object instance, DateTime startDate)
			: base(type, instance, "The licence starts on " + startDate.ToString("yyyy-MM-dd") + ".")
		{
		}
	}
}
