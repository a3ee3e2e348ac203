using System;
using System.Security;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// Carries a request for the PIN of the private key of a certificate.
	/// </summary>
	public class RequestPINEventArgs : EventArgs
	{
		private X509Certificate certificate;
		private SecureString pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="RequestPINEventArgs"/> class.
		/// </summary>
		/// <param name="certificate">The certificate whose private key needs the PIN.</param>
		public RequestPINEventArgs(X509Certificate certificate)
		{
			this.certificate = certificate;
		}

		/// <summary>
		/// Gets the certificate whose private key needs the PIN.
		/// </summary>
		public X509Certificate Certificate
		{
			get { return certificate; }
		}

		/// <summary>
		/// Gets the PIN given by a handler, or null.
		/// </summary>
		public SecureString Pin
		{
			get { return pin; }
		}

		/// <summary>
		/// Gives the PIN.
		/// </summary>
		public void Set(SecureString pin)
		{
			this.pin = pin;
		}
	}
}
