using System;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// An object whose use needs a licence issued for a signer certificate.
	/// </summary>
	public interface ILicensableObject
	{
		/// <summary>
		/// Gets the certificate the licence must be issued for.
		/// </summary>
		X509Certificate Certificate
		{
			get;
		}

		/// <summary>
		/// Gets the folder that holds the licence (.lic) files.
		/// </summary>
		string LicenseFolder
		{
			get;
		}

		/// <summary>
		/// Gets the flags enumeration that names the features.
		/// </summary>
		Type FeaturesEnumType
		{
			get;
		}

		/// <summary>
		/// Gets the features the use needs, as flags of <see cref="FeaturesEnumType"/>.
		/// </summary>
		int Features
		{
			get;
		}
	}
}
