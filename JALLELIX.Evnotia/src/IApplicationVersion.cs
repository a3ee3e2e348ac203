using System;

namespace JALLELIX.Evnotia
{
	/// <summary>
	/// The version query the desktop client makes beside <see cref="IApplication"/>, which has
	/// none. The server object that implements IApplication implements this too.
	/// </summary>
	/// <remarks>
	/// How the client (JALLELIX.Evnotia.WinControls' Connection) reaches the server: .NET Remoting
	/// over an HTTP channel with the binary formatter. The configured server url (evnotia.wincontrols/servers/add@url) is the
	/// full object URL, e.g. http://127.0.0.1:PORT/Application.rem; the client gets both
	/// interfaces from that one well-known object. Before each call the client puts the member's
	/// e-mail and SHA1 password string (HashingHelper.SHA1AsString) into the logical call context
	/// under "evnotia.username" and "evnotia.password" (CallContext.LogicalSetData); the server
	/// checks them on every call and throws MemberNotFoundException (unknown e-mail or wrong
	/// password), MemberAcountLockedException or PasswordExpireException. The logon itself is a
	/// SearchMembers(e-mail) call, whose record also gives the credit state. CheckNewVersion and
	/// ReportLog come without a logon, with the default server's stored user and its password
	/// only when kept.
	/// </remarks>
	public interface IApplicationVersion
	{
		/// <summary>
		/// True, with the address of the installer to download, when a version newer than
		/// <paramref name="clientVersion"/> is available.
		/// </summary>
		bool CheckNewVersion(Version clientVersion, out string url);
	}
}
