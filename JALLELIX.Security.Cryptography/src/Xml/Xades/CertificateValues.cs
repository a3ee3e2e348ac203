using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Provides a way to store the certificate values that were used to create the electronic signature(ref Cert in ETSI TS 101 903 V1.3.2).
	/// </summary>
	public class CertificateValues : XmlBoundClass
	{
		/// <summary>
		/// Defaults to false, so no certificate values are written until Included is set.
		/// </summary>
		private bool included;

		private string id;
		/// <summary>
		/// Created once and never reassigned. RegisterList and the read-only properties share these
		/// same list instances.
		/// </summary>
		List<EncapsulatedPKIData> encapsulatedX509Certificates = new List<EncapsulatedPKIData>();
		List<AnyType> otherCertificates = new List<AnyType>();

		public CertificateValues(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CertificateValues, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Attribute.Id, XmlNodeType.Attribute);
			RegisterList(Constants.Element.EncapsulatedX509Certificate, encapsulatedX509Certificates);
			RegisterList(Constants.Element.OtherCertificate, otherCertificates);
		}

		/// <summary>
		/// Included gates everything: while it is false the element is empty, even if the lists
		/// hold certificates. The Id attribute never counts.
		/// </summary>
		public override bool IsEmpty()
		{
			if (!included)
				return true;
			if (encapsulatedX509Certificates != null && encapsulatedX509Certificates.Count > 0)
				return false;
			if (otherCertificates != null && otherCertificates.Count > 0)
				return false;

			return true;
		}

		protected override XmlBoundClass CreateChild(XmlElement element)
		{
			// Children with unknown names go to the base handling.
			if (element.LocalName == Constants.Element.EncapsulatedX509Certificate)
				return new EncapsulatedPKIData(OwnerDocument, Constants.Element.EncapsulatedX509Certificate);
			else if (element.LocalName == Constants.Element.OtherCertificate)
				return new AnyType(OwnerDocument);
			return base.CreateChild(element);
		}

		#region Properties
		/// <summary>
		/// Gets or sets a <see cref="bool"/> value indicating if the signing certificate can be included in <see cref="CertificateValues"/> in <see cref="UnsignedProperties"/> instance.
		/// </summary>
		/// <remarks>
		/// Component not compliant with Xades BES and Xades-T profiles.
		/// </remarks>
		public bool Included
		{
			get { return included; }
			set { included = value; }
		}

		/// <summary>
		/// Gets or sets the id for the <see cref="CertificateValues"/>.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets a collection of the encapsulated certificates used in the electronic signature.
		/// </summary>
		public IList<EncapsulatedPKIData> EncapsulatedX509Certificates
		{
			get { return encapsulatedX509Certificates; }
		}

		/// <summary>
		/// Gets a collection of the certificates used in the electronic signature not included in <see cref="EncapsulatedX509Certificates"/> collection.
		/// </summary>
		public IList<AnyType> OtherCertificates
		{
			get { return otherCertificates; }
		}

		#endregion
	}
}
