using System;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// Thrown when the licence for the certificate does not grant a needed feature.
	/// </summary>
	public class LicenseFeaturesException : System.ComponentModel.LicenseException
	{
		private int features;

		public LicenseFeaturesException(Type type, object instance, int features)
			: base(type, instance, "The licence does not grant the feature " + features + ".")
		{
			this.features = features;
		}

		/// <summary>
		/// Gets the feature that is not granted; a single flag when the features enumeration names it.
		/// </summary>
		public int Features
		{
			get { return features; }
		}
	}
}
