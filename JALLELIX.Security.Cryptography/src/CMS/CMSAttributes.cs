using System;

using Org.BouncyCastle.Asn1;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// The signed or unsigned attributes of a signature.
	/// </summary>
	public class CMSAttributes
	{
		internal CMSAttributeList attributes = new CMSAttributeList();

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSAttributes"/> class from an attribute set; null gives no attributes.
		/// </summary>
		public CMSAttributes(Asn1Set attributeSet)
		{
			if (attributeSet != null)
				foreach (Asn1Encodable attribute in attributeSet)
					attributes.Add(Org.BouncyCastle.Asn1.Cms.Attribute.GetInstance(attribute));
		}

		/// <summary>
		/// Gets the number of attributes.
		/// </summary>
		public int Count
		{
			get { return attributes.Count; }
		}

		/// <summary>
		/// Sets an attribute with a single value, replacing any attribute of the same type.
		/// </summary>
		public void SetValue(DerObjectIdentifier oid, Asn1Encodable value)
		{
			attributes.Set(new Org.BouncyCastle.Asn1.Cms.Attribute(oid, new DerSet(value)));
		}

		/// <summary>
		/// Sets an attribute with several values, replacing any attribute of the same type.
		/// </summary>
		public void SetValues(DerObjectIdentifier oid, Asn1EncodableVector values)
		{
			attributes.Set(new Org.BouncyCastle.Asn1.Cms.Attribute(oid, new DerSet(values)));
		}

		/// <summary>
		/// Returns the first value of the attribute of the given type, or null.
		/// </summary>
		public Asn1Encodable GetValue(DerObjectIdentifier oid)
		{
			int index = attributes.IndexOf(oid);
			if (index < 0 || attributes[index].AttrValues.Count == 0)
				return null;

			return attributes[index].AttrValues[0];
		}

		/// <summary>
		/// Removes the attributes of the given type.
		/// </summary>
		public void Remove(DerObjectIdentifier oid)
		{
			attributes.Remove(oid);
		}

		/// <summary>
		/// Gets or sets the DER encoding of the first value of the attribute with the given object
		/// identifier; null when there is none. Setting null removes the attribute.
		/// </summary>
		public byte[] this[string oid]
		{
			get
			{
				Asn1Encodable value = GetValue(new DerObjectIdentifier(oid));
				return value == null ? null : value.GetDerEncoded();
			}
			set
			{
				if (value == null)
					Remove(new DerObjectIdentifier(oid));
				else
					SetValue(new DerObjectIdentifier(oid), Asn1Object.FromByteArray(value));
			}
		}
	}
}
