/*
 * Manages CertID entries under an element in the XAdES 1.3.2 namespace whose name is given by the
 * caller, with Cert children. Entries come ready-made or from a certificate, whose digest uses the
 * hash algorithm taken from the certificate's signature algorithm, with issuer name and serial
 * number filled alongside.
 */
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	public class CertIDList : XmlBoundList<CertID>
	{
		public CertIDList(XmlDocument ownerDocument, string localName)
			: base(ownerDocument, localName, Constants.Namespace.Xades1_3_2, Constants.Element.Cert)
		{
		}

		/// <summary>
		/// Clears both the item list and the element children so the XML keeps no old Cert
		/// elements; attributes and non-element nodes stay.
		/// </summary>
		public void Clear()
		{
			Items.Clear();

			// Remove xml children from the xml owner
			List<XmlNode> removedNodes = new List<XmlNode>();
			// Nodes are gathered first because removing children while enumerating ChildNodes
			// would change the collection being iterated.
			foreach (XmlNode node in  OwnerElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
					removedNodes.Add(node);
			}
			foreach (XmlNode node in removedNodes)
				OwnerElement.RemoveChild(node);
		}

		public void Add(CertID certId)
		{
			Items.Add(certId);
		}

		public void Add(JALLELIX.Security.Cryptography.X509.X509Certificate certificate)
		{
			CertID id = new CertID(OwnerDocument);

			// Get the desired hash algorithm that belongs to the last signature
			string digestAlgorithmUri = IdHelper.ExtractHashAlgorithmUri(certificate.SignatureAlgorithm.ObjectID.Id);
			// One URI drives both the written DigestMethod and the computed value, so the two
			// agree.
			id.CertDigest.DigestMethod = DigestMethod.Create(OwnerDocument, digestAlgorithmUri);
			id.CertDigest.DigestValue.Bytes = certificate.GetDigest(digestAlgorithmUri);

			id.IssuerSerial.X509IssuerName.Name = certificate.IssuerDN.ToString();
			id.IssuerSerial.X509SerialNumber.SerialNumber = certificate.SerialNumber.ToString();

			Add(id);
		}

		#region Methods
		/// <summary>
		/// Children with the Cert child name become new CertID objects; other names go to the base
		/// class.
		/// </summary>
		protected override XmlBoundClass CreateChild(XmlElement element)
		{
			if (element.LocalName == ChildLocalName)
				return new CertID(OwnerDocument);
			return base.CreateChild(element);
		}
		#endregion
	}
}
