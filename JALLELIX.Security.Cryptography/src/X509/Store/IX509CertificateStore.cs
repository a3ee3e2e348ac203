using System;
using System.Collections.Generic;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A store of certificates.
	/// </summary>
	public interface IX509CertificateStore
	{
		/// <summary>
		/// Returns the certificates that meet the criteria of the selector; a null selector returns all.
		/// </summary>
		IList<X509Certificate> GetMatches(X509CertStoreSelector selector);

		/// <summary>
		/// Lets the user choose a certificate with a private key from this store; returns null when
		/// none is chosen.
		/// </summary>
		/// <param name="owner">The handle of the owner window.</param>
		X509Certificate SelectCertificate(IntPtr owner);

		/// <summary>
		/// Raised when the private key of a certificate of this store needs a PIN.
		/// </summary>
		event RequestPINHandler RequestPIN;
	}
}
