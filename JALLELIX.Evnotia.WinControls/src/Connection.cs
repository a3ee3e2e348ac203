using System;
using System.Collections;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;

using JALLELIX.Evnotia;
using JALLELIX.Evnotia.WinControls.Configuration;

namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// Talks to the Evnotia server for one piece of work: logs the member on, then ratifies
	/// hashes, requests and polls mobile signatures, reads the credit state, checks for a new
	/// version and reports errors.
	/// </summary>
	/// <remarks>
	/// The server is reached by .NET Remoting over an HTTP channel with the binary formatter. A
	/// server url in the evnotia.wincontrols section is the full URL of the server's well-known
	/// object, e.g. http://127.0.0.1:8085/Application.rem; that one object implements both
	/// <see cref="IApplication"/> and <see cref="IApplicationVersion"/>. Before every call the
	/// member's e-mail and SHA1 password string (as UserLogon makes it) go into the logical call
	/// context under "evnotia.username" and "evnotia.password"; the server checks them and throws
	/// MemberNotFoundException (unknown e-mail or wrong password), MemberAcountLockedException or
	/// PasswordExpireException. CheckNewVersion and ReportError are made without Open, with the
	/// default server's user and its password when it is kept.
	/// </remarks>
	public class Connection : IDisposable
	{
		private const string SectionName = "evnotia.wincontrols";
		private const string UsernameKey = "evnotia.username";
		private const string PasswordKey = "evnotia.password";

		private static readonly object channelLock = new object();
		private static bool channelRegistered;

		private IWin32Window owner;
		private string serverUrl;
		private string username;
		private string passwordHash;

		/// <summary>
		/// Starts with the default server of the evnotia.wincontrols section.
		/// </summary>
		/// <param name="owner">The window the logon dialog belongs to; null for none.</param>
		public Connection(IWin32Window owner)
		{
			this.owner = owner;

			Section section = ConfigurationManager.GetSection(SectionName) as Section;
			if (section != null && section.DefaultServer != null)
			{
				this.serverUrl = section.DefaultServer.Url;
				this.username = section.DefaultServer.Username;
				if (section.DefaultServer.KeepPassword)
					this.passwordHash = section.DefaultServer.Password;
			}
		}

		/// <summary>
		/// Shows the logon dialog, filled from the section, until the server accepts the member or
		/// the user cancels. The accepted server and user are saved as the default in the
		/// executable's configuration. Called from a worker thread, the dialog is shown on the
		/// owner's thread.
		/// </summary>
		/// <returns>True when logged on.</returns>
		public bool Open()
		{
			Control control = this.owner as Control;
			if (control != null && control.InvokeRequired)
			{
				return (bool)control.Invoke(new Func<bool>(this.Open));
			}

			// The section is opened writable (GetSection's copy is read-only on .NET).
			System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			Section section = configuration.GetSection(SectionName) as Section;

			using (LogonDialog dialog = new LogonDialog())
			{
				dialog.Logon.Authenticate += new AuthenticateHandler(this.Logon_Authenticate);
				dialog.Logon.SetProperties(section);
				if (dialog.ShowDialog(this.owner) != DialogResult.OK)
					return false;
			}

			configuration.Save(ConfigurationSaveMode.Modified);
			ConfigurationManager.RefreshSection(SectionName);
			return true;
		}

		private void Logon_Authenticate(object sender, AuthenticateEventArgs args)
		{
			this.serverUrl = args.ServerUrl;
			this.username = args.Username;
			this.passwordHash = args.PasswordHash;

			try
			{
				// Every call is checked by the server; the member's own record is the one asked
				// for.
				this.FindMember();
				args.Authenticated = true;
			}
			catch (MemberNotFoundException)
			{
				args.ErrorKey = "Error_MemberNotFound";
			}
			catch (MemberAcountLockedException)
			{
				args.ErrorKey = "Error_MemberAcountLocked";
			}
			catch (PasswordExpireException)
			{
				args.Authenticated = true;
				args.PasswordExpired = true;
				args.ErrorKey = "Error_PasswordExpired";
			}
			catch (WebException)
			{
				args.ErrorKey = "Error_ConnectionFailed";
			}
			catch (RemotingException)
			{
				args.ErrorKey = "Error_ConnectionFailed";
			}
		}

		/// <summary>
		/// Gets a timestamp token (DER) for the hash.
		/// </summary>
		public byte[] Ratify(byte[] hash, string description)
		{
			return this.Server.Ratify(hash, description);
		}

		/// <summary>
		/// Sends a hash to be signed on the phone with the given number.
		/// </summary>
		/// <param name="thumbprint">The code the phone shows, for the user to compare.</param>
		/// <returns>The transaction to poll with <see cref="GetSignature"/>.</returns>
		public Guid? RequestSign(string inputFile, string outputFile, byte[] hash, string mobileNumber, out string thumbprint)
		{
			SignatureResponse response = this.Server.RequestSign(inputFile, outputFile, hash, mobileNumber, false);
			thumbprint = response.Thumbprint;
			return response.TransactionID;
		}

		/// <summary>
		/// Asks how a signature request stands; the signature (CMS, DER) comes with
		/// <see cref="SignatureStatus.Valid"/>.
		/// </summary>
		public SignatureStatus GetSignature(Guid transactionId, out byte[] signature)
		{
			SignatureResponse response = this.Server.GetSignature(transactionId);
			signature = response.Signature;

			switch (response.Status)
			{
				case JALLELIX.Evnotia.SignatureStatus.Ok:
					return SignatureStatus.Valid;
				case JALLELIX.Evnotia.SignatureStatus.Waiting:
					return SignatureStatus.Invalid;
				case JALLELIX.Evnotia.SignatureStatus.Retry:
					return SignatureStatus.Denied;
				default:
					return SignatureStatus.Unknown;
			}
		}

		/// <summary>
		/// The logged-on member's credits, from the member's record.
		/// </summary>
		public CreditState GetCreditState()
		{
			Member member = this.FindMember();
			return new CreditState(member.Credits, member.CreditExpirationDate, member.CreditLastLoadingDate);
		}

		/// <summary>
		/// Asks whether a newer version than this assembly's is available.
		/// </summary>
		/// <param name="url">The address of the new version's installer.</param>
		public bool CheckNewVersion(out string url)
		{
			IApplicationVersion server = (IApplicationVersion)this.GetServer(typeof(IApplicationVersion));
			return server.CheckNewVersion(Assembly.GetExecutingAssembly().GetName().Version, out url);
		}

		/// <summary>
		/// Records the error in the server's log.
		/// </summary>
		public void ReportError(Exception e)
		{
			Log log = new Log();
			log.Username = this.username;
			log.Type = LogType.ClientException;
			log.ApplicationType = ApplicationType.WindowsAppApplication;
			log.Description = e.ToString();
			this.Server.ReportLog(log);
		}

		private Member FindMember()
		{
			foreach (Member member in this.Server.SearchMembers(this.username))
			{
				if (string.Equals(member.Email, this.username, StringComparison.OrdinalIgnoreCase))
					return member;
			}
			throw new MemberNotFoundException(this.username);
		}

		private IApplication Server
		{
			get { return (IApplication)this.GetServer(typeof(IApplication)); }
		}

		/// <summary>
		/// The proxy for the server object; the member's credentials go with the calls made on
		/// this thread.
		/// </summary>
		private object GetServer(Type type)
		{
			RegisterChannel();
			CallContext.LogicalSetData(UsernameKey, this.username);
			CallContext.LogicalSetData(PasswordKey, this.passwordHash);
			return Activator.GetObject(type, this.serverUrl);
		}

		private static void RegisterChannel()
		{
			lock (channelLock)
			{
				if (!channelRegistered)
				{
					IDictionary properties = new Hashtable();
					properties["name"] = "evnotia";
					BinaryClientFormatterSinkProvider formatter = new BinaryClientFormatterSinkProvider();
					formatter.Next = new ResponseClosingSinkProvider();
					ChannelServices.RegisterChannel(new HttpClientChannel(properties, formatter), false);
					channelRegistered = true;
				}
			}
		}

		/// <summary>
		/// Takes the credentials off this thread's call context.
		/// </summary>
		public void Dispose()
		{
			CallContext.FreeNamedDataSlot(UsernameKey);
			CallContext.FreeNamedDataSlot(PasswordKey);
		}
	}
}
