using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Provides a way to indicate the certificates that were used to create the electronic 
	/// signature for each of the certificate paths.
	/// </summary>
	/// <remarks>
	/// In ETSI TS 101 903 V1.3.2, the mime type of the CertificateRefs is application/vnd.etsi.x509-ref, values not compliant. 
	/// </remarks>
	public class CompleteCertificateRefs : XmlBoundClass
	{
		private CertIDList certRefs;
		private string id;

		public CompleteCertificateRefs(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CompleteCertificateRefs, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Element.CertRefs, XmlNodeType.Element);
		}

		/// <summary>
		/// Only certificate references count; an Id alone leaves the element empty.
		/// </summary>
		public override bool IsEmpty()
		{
			if (certRefs != null && !certRefs.IsEmpty())
				return false;

			return true;
		}

		#region Properties
		/// <summary>
		/// Gets the certificate references collection used by all <see cref="SigningCertificate"/>(s) instances 
		/// of the <see cref="Xades.Signature"/>.
		/// </summary>
		public CertIDList CertRefs
		{
			get
			{
				if (certRefs == null)
					certRefs = new CertIDList(OwnerDocument, Constants.Element.CertRefs);
				return certRefs;
			}
			internal set { certRefs = value; }
		}

		/// <summary>
		/// Gets or sets the id for the <see cref="CompleteCertificateRefs"/>.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		#endregion
	}
}
