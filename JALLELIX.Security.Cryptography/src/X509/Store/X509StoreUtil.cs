using System.Collections.Generic;

using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// Finds certificates and builds certificate chains in stores.
	/// </summary>
	public static class X509StoreUtil
	{
		/// <summary>
		/// Builds the chain of a certificate from the store: the certificate first, then each
		/// issuer up to a self-signed certificate. The chain stops early when an issuer is not in
		/// the store.
		/// </summary>
		public static X509CertificateCollectionStore BuildChain(IX509CertificateStore store, X509Certificate certificate)
		{
			X509CertificateCollectionStore chain = new X509CertificateCollectionStore();
			chain.Add(certificate);

			X509Certificate current = certificate;
			while (!current.IsSelfSigned)
			{
				X509Certificate issuer = FindIssuer(store, current);
				if (issuer == null || chain.GetMatches(null).Contains(issuer))
					break;

				chain.Add(issuer);
				current = issuer;
			}

			return chain;
		}

		/// <summary>
		/// Returns the issuer certificate of a certificate from the store.
		/// </summary>
		/// <exception cref="IssuerNotFoundException">The store has no issuer of the certificate.</exception>
		public static X509Certificate GetIssuerCertificate(IX509CertificateStore store, X509Certificate certificate)
		{
			X509Certificate issuer = FindIssuer(store, certificate);
			if (issuer == null)
				throw new IssuerNotFoundException(LocalizedStrings.IssuerCertificateNotFound);

			return issuer;
		}

		/// <summary>
		/// Returns the first certificate of the store with the given subject, or null.
		/// </summary>
		public static X509Certificate GetCertificate(IX509CertificateStore store, X509Name subject)
		{
			X509CertStoreSelector selector = new X509CertStoreSelector();
			selector.Subject = subject;
			return FindFirstCertificate(store, selector);
		}

		/// <summary>
		/// Returns a selector for the possible issuers of a certificate.
		/// </summary>
		public static X509CertStoreSelector GetIssuerSelector(X509Certificate certificate)
		{
			X509CertStoreSelector selector = new X509CertStoreSelector();
			selector.Subject = certificate.IssuerDN;
			return selector;
		}

		/// <summary>
		/// Returns the first certificate of the store that meets the selector, or null.
		/// </summary>
		public static X509Certificate FindFirstCertificate(IX509CertificateStore store, X509CertStoreSelector selector)
		{
			IList<X509Certificate> matches = store.GetMatches(selector);
			return matches.Count > 0 ? matches[0] : null;
		}

		/// <summary>
		/// Among the certificates named as issuer, returns the first whose key verifies the
		/// certificate's signature, or null.
		/// </summary>
		private static X509Certificate FindIssuer(IX509CertificateStore store, X509Certificate certificate)
		{
			foreach (X509Certificate candidate in store.GetMatches(GetIssuerSelector(certificate)))
			{
				try
				{
					certificate.Verify(candidate.PublicKey.GetAlgorithm());
					return candidate;
				}
				catch (CryptographyException)
				{
				}
			}

			return null;
		}
	}
}
