using System;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// Thrown when the licence for the certificate has ended.
	/// </summary>
	public class LicenseExpiredException : System.ComponentModel.LicenseException
	{
		public LicenseExpiredException(Type type, object instance, DateTime endDate)
			: base(type, instance, "The licence ended on " + endDate.ToString("yyyy-MM-dd") + ".")
		{
		}
	}
}
