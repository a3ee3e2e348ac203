using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

using JALLELIX.Security.Cryptography.Pkcs11;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// The certificates on the tokens of PKCS#11 libraries, with their private keys. A session is
	/// opened on every token of a loaded library; a key is used after the user's login with the
	/// PIN, asked through RequestPIN.
	/// </summary>
	public class Pkcs11Store : IX509CertificateStore
	{
		/// <summary>
		/// A library is initialised once in a process, so the stores share one module per library
		/// and the last store that releases it unloads it.
		/// </summary>
		private static Dictionary<string, Pkcs11Module> modules = new Dictionary<string, Pkcs11Module>();
		private static Dictionary<string, int> moduleUsers = new Dictionary<string, int>();

		private List<string> libraries = new List<string>();
		private List<Pkcs11Session> sessions = new List<Pkcs11Session>();
		private List<string> tokens = new List<string>();
		private List<X509Certificate> certificates;

		/// <summary>
		/// Loads a PKCS#11 library and opens its tokens.
		/// </summary>
		/// <param name="libraryFile">The file of the library.</param>
		/// <returns>The names of the tokens found.</returns>
		/// <exception cref="InvalidPkcs11LibraryException">The file is not a PKCS#11 library.</exception>
		public string[] LoadLibrary(string libraryFile)
		{
			Pkcs11Module module = AcquireModule(libraryFile);
			libraries.Add(libraryFile);
			certificates = null;
			return OpenTokens(module);
		}

		/// <summary>
		/// Gets the certificates on the tokens.
		/// </summary>
		public IList<X509Certificate> Certificates
		{
			get { return GetMatches(null); }
		}

		/// <summary>
		/// Reads the tokens again, for certificates written or deleted elsewhere.
		/// </summary>
		public void Refresh()
		{
			CloseTokens();
			foreach (string library in libraries)
				OpenTokens(modules[library]);
		}

		/// <summary>
		/// Closes the tokens and releases the libraries.
		/// </summary>
		public void Clear()
		{
			CloseTokens();
			foreach (string library in libraries)
				ReleaseModule(library);
			libraries.Clear();
		}

		/// <summary>
		/// Deletes a certificate and its keys from its token.
		/// </summary>
		/// <exception cref="WrongPINException">The PIN is wrong or locked.</exception>
		public void DeleteCertificate(X509Certificate certificate, SecureString pin)
		{
			Pkcs11Session session = GetSession(certificate);
			Login(session, pin);
			try
			{
				session.DeleteCertificate(certificate);
			}
			finally
			{
				session.Logout();
				certificates = null;
			}
		}

		/// <summary>
		/// Writes a certificate with its RSA key pair to a token.
		/// </summary>
		/// <param name="token">One of the token names LoadLibrary returned.</param>
		/// <exception cref="WrongPINException">The PIN is wrong or locked.</exception>
		public void ImportCertificate(string token, X509Certificate certificate, RSAParameters parameters, SecureString pin)
		{
			int index = tokens.IndexOf(token);
			if (index < 0)
				throw new ArgumentException("Token not found", "token");

			Pkcs11Session session = sessions[index];
			Login(session, pin);
			try
			{
				session.ImportCertificate(certificate, parameters);
			}
			finally
			{
				session.Logout();
				certificates = null;
			}
		}

		#region IX509CertificateStore Members

		/// <summary>
		/// Returns the certificates on the tokens that meet the criteria of the selector; a null
		/// selector returns all.
		/// </summary>
		public IList<X509Certificate> GetMatches(X509CertStoreSelector selector)
		{
			if (certificates == null)
				LoadCertificates();

			List<X509Certificate> ret = new List<X509Certificate>();
			foreach (X509Certificate certificate in certificates)
			{
				if (selector == null || selector.Match(certificate))
					ret.Add(certificate);
			}
			return ret;
		}

		/// <summary>
		/// Lets the user choose one of the certificates on the tokens.
		/// </summary>
		public X509Certificate SelectCertificate(IntPtr owner)
		{
			return CertificateSelectionDialog.Select(owner, GetMatches(null));
		}

		/// <summary>
		/// Raised when a key is needed before the user has logged in to its token.
		/// </summary>
		public event RequestPINHandler RequestPIN;

		#endregion

		private static Pkcs11Module AcquireModule(string libraryFile)
		{
			lock (modules)
			{
				Pkcs11Module module;
				if (!modules.TryGetValue(libraryFile, out module))
				{
					module = new Pkcs11Module(libraryFile);
					modules.Add(libraryFile, module);
					moduleUsers.Add(libraryFile, 0);
				}
				moduleUsers[libraryFile]++;
				return module;
			}
		}

		private static void ReleaseModule(string libraryFile)
		{
			lock (modules)
			{
				if (--moduleUsers[libraryFile] == 0)
				{
					modules[libraryFile].Dispose();
					modules.Remove(libraryFile);
					moduleUsers.Remove(libraryFile);
				}
			}
		}

		/// <summary>
		/// Opens a session on every slot holding a token; a token the library refuses to open (one
		/// not yet initialised) is left out.
		/// </summary>
		private string[] OpenTokens(Pkcs11Module module)
		{
			List<string> names = new List<string>();
			foreach (int slotId in module.GetSlotIds())
			{
				CK_SLOT_INFO info = module.GetSlotInfo(slotId);
				if ((info.flags & CK_SLOT_INFO.CKF_TOKEN_PRESENT) == 0)
					continue;

				Pkcs11Session session;
				try
				{
					session = module.Open(slotId);
				}
				catch (Pkcs11Exception)
				{
					continue;
				}
				sessions.Add(session);
				tokens.Add(info.slotDescription);
				names.Add(info.slotDescription);
			}
			return names.ToArray();
		}

		private void CloseTokens()
		{
			foreach (Pkcs11Session session in sessions)
				session.Dispose();
			sessions.Clear();
			tokens.Clear();
			certificates = null;
		}

		private void LoadCertificates()
		{
			List<X509Certificate> list = new List<X509Certificate>();
			foreach (Pkcs11Session session in sessions)
			{
				foreach (X509Certificate tokenCertificate in session.Certificates)
				{
					X509Certificate certificate = null;
					Pkcs11Session owner = session;
					certificate = new X509Certificate(tokenCertificate.GetStructure(), this, delegate(string digestOid) { return OpenPrivateKey(owner, certificate); });
					list.Add(certificate);
				}
			}
			certificates = list;
		}

		private Pkcs11Session GetSession(X509Certificate certificate)
		{
			foreach (Pkcs11Session session in sessions)
			{
				foreach (X509Certificate tokenCertificate in session.Certificates)
				{
					if (tokenCertificate.Equals(certificate))
						return session;
				}
			}
			throw new ArgumentException("Certificate not found", "certificate");
		}

		/// <summary>
		/// Before the login the PIN is asked through RequestPIN; without an answer the key is given
		/// as it is, and the token refuses to use it until the login.
		/// </summary>
		private ICryptoAlgorithm OpenPrivateKey(Pkcs11Session session, X509Certificate certificate)
		{
			if (!session.IsLogin)
			{
				RequestPINEventArgs args = new RequestPINEventArgs(certificate);
				if (RequestPIN != null)
					RequestPIN(args);
				if (args.Pin != null)
					Login(session, args.Pin);
			}
			return new Pkcs11AlgorithmWrapper(session, certificate);
		}

		private static void Login(Pkcs11Session session, SecureString pin)
		{
			IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(pin);
			try
			{
				if (!session.Login(Marshal.PtrToStringUni(ptr), false))
					throw new WrongPINException();
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}
		}
	}
}
