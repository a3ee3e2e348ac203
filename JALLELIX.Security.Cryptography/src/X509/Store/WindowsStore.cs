using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.Providers.Internal;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// The certificates of a system certificate store (the current user's personal store by
	/// default), with their private keys.
	/// </summary>
	public class WindowsStore : IX509CertificateStore
	{
		private StoreName storeName;
		private StoreLocation storeLocation;

		/// <summary>
		/// Initializes a new instance over the current user's personal store.
		/// </summary>
		public WindowsStore()
			: this(StoreName.My, StoreLocation.CurrentUser)
		{
		}

		/// <summary>
		/// Initializes a new instance over the given system store.
		/// </summary>
		public WindowsStore(StoreName storeName, StoreLocation storeLocation)
		{
			this.storeName = storeName;
			this.storeLocation = storeLocation;
		}

		#region IX509CertificateStore Members

		/// <summary>
		/// Reads the store and returns the certificates that meet the criteria of the selector;
		/// a null selector returns all.
		/// </summary>
		public IList<X509Certificate> GetMatches(X509CertStoreSelector selector)
		{
			List<X509Certificate> ret = new List<X509Certificate>();

			X509Store store = new X509Store(storeName, storeLocation);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				foreach (X509Certificate2 systemCertificate in store.Certificates)
				{
					X509CertificateStructure structure = X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(systemCertificate.RawData));
					X509Certificate certificate = null;

					if (systemCertificate.HasPrivateKey)
					{
						string thumbprint = systemCertificate.Thumbprint;
						certificate = new X509Certificate(structure, this, delegate(string digestOid) { return OpenPrivateKey(thumbprint, certificate); });
					}
					else
					{
						certificate = new X509Certificate(structure, this, null);
					}

					if (selector == null || selector.Match(certificate))
						ret.Add(certificate);
				}
			}
			finally
			{
				store.Close();
			}

			return ret;
		}

		/// <summary>
		/// Lets the user choose one of the certificates of this store that has a private key.
		/// </summary>
		public X509Certificate SelectCertificate(IntPtr owner)
		{
			return CertificateSelectionDialog.Select(owner, GetMatches(null));
		}

		/// <summary>
		/// Raised when the private key of a certificate of this store is protected and needs a PIN.
		/// </summary>
		public event RequestPINHandler RequestPIN;

		#endregion

		/// <summary>
		/// Reads the key from the store again on every call, because the returned algorithm clears
		/// the key object when it is disposed. A protected key asks the PIN through RequestPIN;
		/// without an answer the key is opened as it is.
		/// </summary>
		private ICryptoAlgorithm OpenPrivateKey(string thumbprint, X509Certificate certificate)
		{
			AsymmetricAlgorithm key = null;

			X509Store store = new X509Store(storeName, storeLocation);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
				if (found.Count > 0)
					key = found[0].PrivateKey;
			}
			finally
			{
				store.Close();
			}

			if (key == null)
				throw new CryptographyException(LocalizedStrings.CertificateDoesNotHavePrivate);

			RSACryptoServiceProvider rsa = key as RSACryptoServiceProvider;
			if (rsa != null)
			{
				SecureString pin = rsa.CspKeyContainerInfo.Protected ? AskPin(certificate) : null;
				return pin == null ? new RSAAlgorithmWrapper(rsa) : new RSAAlgorithmWrapper(rsa, pin);
			}

			DSACryptoServiceProvider dsa = key as DSACryptoServiceProvider;
			if (dsa != null)
			{
				SecureString pin = dsa.CspKeyContainerInfo.Protected ? AskPin(certificate) : null;
				return pin == null ? new DSAAlgorithmWrapper(dsa) : new DSAAlgorithmWrapper(dsa, pin);
			}

			throw new NotSupportedException(key.GetType().FullName);
		}

		private SecureString AskPin(X509Certificate certificate)
		{
			RequestPINEventArgs args = new RequestPINEventArgs(certificate);
			if (RequestPIN != null)
				RequestPIN(args);
			return args.Pin;
		}
	}
}
