using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;
using X509IssuerSerial = JALLELIX.Security.Cryptography.Xml.X509.X509IssuerSerial;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Provides a way to identify a certificate.
	/// </summary>
	public class CertID : XmlBoundClass
	{
		private string uri;
		private DigestAlgAndValue certDigest;
		private X509IssuerSerial issuerSerial;

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="CertID"/> class.
		/// </summary>
		/// <param name="ownerDocument">The parent document.</param> 
		public CertID(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.Cert, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Attribute.URI, XmlNodeType.Attribute);
			RegisterChild(Constants.Element.CertDigest, XmlNodeType.Element);
			RegisterChild(Constants.Element.IssuerSerial, XmlNodeType.Element);
		}

		/// <summary>
		/// The URI attribute does not count here, so an identifier with only a URI set is empty.
		/// </summary>
		public override bool IsEmpty()
		{
			if (certDigest != null && !certDigest.IsEmpty())
				return false;
			if (issuerSerial != null && !issuerSerial.IsEmpty())
				return false;
			return true;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the uri of the certificate.
		/// </summary>
		public string URI
		{
			get { return uri; }
			set { uri = value; }
		}

		/// <summary>
		/// Gets the <see cref="DigestAlgAndValue"/> instance that identify the hash of the certificate.
		/// </summary>
		public DigestAlgAndValue CertDigest
		{
			get
			{
				// Reading the getter creates an empty child. That does not make IsEmpty false
				// until the child has content.
				if (certDigest == null)
					certDigest = new DigestAlgAndValue(OwnerDocument, Constants.Element.CertDigest);
				return certDigest;
			}
			// The internal setter lets loading code in this assembly replace the child; a null
			// value is recreated on the next read.
			internal set{ certDigest = value;}
		}

		/// <summary>
		/// Gets the <see cref="X509IssuerSerial"/> instance that identify the signed certificate.
		/// </summary>
		public X509IssuerSerial IssuerSerial
		{
			get
			{
				if (issuerSerial == null)
					issuerSerial = new X509IssuerSerial(OwnerDocument, Constants.Element.IssuerSerial, Constants.Namespace.Xades1_3_2);
				return issuerSerial;
			}
			internal set { issuerSerial = value; }
		}

		#endregion

	}
}
