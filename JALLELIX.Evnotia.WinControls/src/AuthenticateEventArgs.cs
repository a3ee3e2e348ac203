/*
 * Carries a login attempt's server URL, user name and password hash to whatever handles the event,
 * and the handler reports the outcome back through the settable Authenticated, ErrorKey and
 * PasswordExpired properties. The three inputs are fixed at construction. Until a handler sets the
 * outcome, Authenticated and PasswordExpired are false and ErrorKey is null.
 */
namespace JALLELIX.Evnotia.WinControls
{
	using System;

	public class AuthenticateEventArgs : EventArgs
	{
		private string serverUrl;
		private string username;
		private string passwordHash;
		private bool authenticated;
		private string errorKey;
		private bool passwordExpired;

		public AuthenticateEventArgs(string serverUrl, string username, string passwordHash)
		{
			this.serverUrl = serverUrl;
			this.username = username;
			this.passwordHash = passwordHash;
		}

		public string ServerUrl
		{
			get { return this.serverUrl; }
		}

		public string Username
		{
			get { return this.username; }
		}

		public string PasswordHash
		{
			get { return this.passwordHash; }
		}

		public bool Authenticated
		{
			get { return this.authenticated; }
			set { this.authenticated = value; }
		}

		public string ErrorKey
		{
			get { return this.errorKey; }
			set { this.errorKey = value; }
		}

		public bool PasswordExpired
		{
			get { return this.passwordExpired; }
			set { this.passwordExpired = value; }
		}
	}
}
