using System;
using System.Collections;
using System.Collections.Generic;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A store of certificates held in a list.
	/// </summary>
	public class X509CertificateCollectionStore : IX509CertificateStore, IEnumerable<X509Certificate>
	{
		private List<X509Certificate> certificates = new List<X509Certificate>();

		/// <summary>
		/// Initializes a new empty instance of the <see cref="X509CertificateCollectionStore"/> class.
		/// </summary>
		public X509CertificateCollectionStore()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="X509CertificateCollectionStore"/> class with the given certificates.
		/// </summary>
		public X509CertificateCollectionStore(IEnumerable<X509Certificate> certificates)
		{
			AddRange(certificates);
		}

		/// <summary>
		/// Reads the certificates of a signed data's certificate set; other choices in the set
		/// (attribute certificates) are skipped. A null set gives an empty store.
		/// </summary>
		public static X509CertificateCollectionStore FromSequence(Asn1Set certificates)
		{
			X509CertificateCollectionStore ret = new X509CertificateCollectionStore();

			if (certificates != null)
				foreach (Asn1Encodable item in certificates)
					if (item.ToAsn1Object() is Asn1Sequence)
						ret.Add(new X509Certificate(X509CertificateStructure.GetInstance(item)));

			return ret;
		}

		/// <summary>
		/// Gets the number of certificates.
		/// </summary>
		public int Count
		{
			get { return certificates.Count; }
		}

		/// <summary>
		/// Gets the certificate at the given index.
		/// </summary>
		public X509Certificate this[int index]
		{
			get { return certificates[index]; }
		}

		public void Add(X509Certificate certificate)
		{
			if (certificate == null)
				throw new ArgumentNullException("certificate");

			certificates.Add(certificate);
		}

		public void AddRange(IEnumerable<X509Certificate> certificates)
		{
			if (certificates == null)
				throw new ArgumentNullException("certificates");

			foreach (X509Certificate certificate in certificates)
				Add(certificate);
		}

		public bool Remove(X509Certificate certificate)
		{
			return certificates.Remove(certificate);
		}

		public void RemoveAt(int index)
		{
			certificates.RemoveAt(index);
		}

		public void Clear()
		{
			certificates.Clear();
		}

		#region IX509CertificateStore Members

		/// <summary>
		/// Returns the certificates that meet the criteria of the selector, in store order; a null
		/// selector returns all.
		/// </summary>
		public IList<X509Certificate> GetMatches(X509CertStoreSelector selector)
		{
			if (selector == null)
				return new List<X509Certificate>(certificates);

			List<X509Certificate> ret = new List<X509Certificate>();
			foreach (X509Certificate certificate in certificates)
				if (selector.Match(certificate))
					ret.Add(certificate);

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
		/// Raised when the private key of a certificate of this store needs a PIN.
		/// </summary>
		public event RequestPINHandler RequestPIN;

		#endregion

		#region IEnumerable<X509Certificate> Members

		public IEnumerator<X509Certificate> GetEnumerator()
		{
			return certificates.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return certificates.GetEnumerator();
		}

		#endregion
	}
}
