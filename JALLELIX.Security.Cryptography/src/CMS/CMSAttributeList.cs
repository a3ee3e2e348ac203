using System.Collections;
using System.Collections.Generic;

using Org.BouncyCastle.Asn1;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// The attributes of a signer, in the order they were read or set.
	/// </summary>
	internal class CMSAttributeList : IEnumerable<Org.BouncyCastle.Asn1.Cms.Attribute>
	{
		private List<Org.BouncyCastle.Asn1.Cms.Attribute> attributes = new List<Org.BouncyCastle.Asn1.Cms.Attribute>();

		public int Count
		{
			get { return attributes.Count; }
		}

		public void Add(Org.BouncyCastle.Asn1.Cms.Attribute attribute)
		{
			attributes.Add(attribute);
		}

		/// <summary>
		/// Replaces the attribute of the same type in its place, or adds it at the end.
		/// </summary>
		public void Set(Org.BouncyCastle.Asn1.Cms.Attribute attribute)
		{
			int index = IndexOf(attribute.AttrType);
			if (index >= 0)
				attributes[index] = attribute;
			else
				attributes.Add(attribute);
		}

		public int IndexOf(DerObjectIdentifier oid)
		{
			return attributes.FindIndex(a => a.AttrType.Equals(oid));
		}

		public void Remove(DerObjectIdentifier oid)
		{
			attributes.RemoveAll(a => a.AttrType.Equals(oid));
		}

		public Org.BouncyCastle.Asn1.Cms.Attribute this[int index]
		{
			get { return attributes[index]; }
		}

		/// <summary>
		/// Returns the attributes as a DER set (sorted by encoding, as DER requires).
		/// </summary>
		public Asn1Set ToAsn1Set()
		{
			Asn1EncodableVector v = new Asn1EncodableVector();
			foreach (Org.BouncyCastle.Asn1.Cms.Attribute attribute in attributes)
				v.Add(attribute);
			return new DerSet(v);
		}

		public static implicit operator Asn1Set(CMSAttributeList list)
		{
			return list == null ? null : list.ToAsn1Set();
		}

		public IEnumerator<Org.BouncyCastle.Asn1.Cms.Attribute> GetEnumerator()
		{
			return attributes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return attributes.GetEnumerator();
		}
	}
}
