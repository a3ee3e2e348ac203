using System;
using System.Collections.Generic;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace JALLELIX.Security.Cryptography.X509.Store
{
	/// <summary>
	/// A store of X.509 objects held in a list.
	/// </summary>
	public class X509CollectionStore<T> : IX509Store<T>
	{
		private List<T> items;

		/// <summary>
		/// Initializes a new instance of the <see cref="X509CollectionStore{T}"/> class with a copy of the items.
		/// </summary>
		public X509CollectionStore(IList<T> items)
		{
			this.items = new List<T>(items);
		}

		/// <summary>
		/// Returns the objects that meet the selector; a null selector returns all.
		/// </summary>
		public IList<T> GetMatches(Predicate<T> selector)
		{
			if (selector == null)
				return new List<T>(items);

			return items.FindAll(selector);
		}

		/// <summary>
		/// Builds a CRL store from the CRLs of a signed data.
		/// </summary>
		public static X509CollectionStore<X509Crl> BuildCRLFromSequence(Asn1Set crls)
		{
			List<X509Crl> list = new List<X509Crl>();

			if (crls != null)
				foreach (Asn1Encodable crl in crls)
					list.Add(new X509Crl(CertificateList.GetInstance(crl)));

			return new X509CollectionStore<X509Crl>(list);
		}
	}
}
