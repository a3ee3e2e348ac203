using System;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// The signing features a licence can grant besides a basic signature.
	/// </summary>
	[Flags]
	public enum LicenseFeatures
	{
		/// <summary>
		/// No feature beyond a basic signature.
		/// </summary>
		None = 0,
		/// <summary>
		/// Long-term signatures with validation references and timestamps.
		/// </summary>
		ExtendedSignature = 1,
		/// <summary>
		/// Counter-signing an existing signature.
		/// </summary>
		CounterSignature = 2,
		/// <summary>
		/// Signing with a certificate of another certification authority.
		/// </summary>
		OtherAuthorityCertificate = 4
	}
}
