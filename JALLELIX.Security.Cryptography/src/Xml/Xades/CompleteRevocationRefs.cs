using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Provides a way to indicate the revocation information of certificates that was used to create the electronic signature.
	/// </summary>
	public class CompleteRevocationRefs : XmlBoundClass
	{
		private string id;
		private CRLRefs crlRefs;
		private OCSPRefs ocspRefs;
		private AnyTypeList otherRefs;

		public CompleteRevocationRefs(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CompleteRevocationRefs, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Attribute.Id, XmlNodeType.Attribute);
			RegisterChild(Constants.Element.CRLRefs, XmlNodeType.Element);
			RegisterChild(Constants.Element.OCSPRefs, XmlNodeType.Element);
			RegisterChild(Constants.Element.OtherRefs, XmlNodeType.Element);
		}

		/// <summary>
		/// Non-empty once any of the three reference groups has content; the Id attribute alone
		/// does not count.
		/// </summary>
		public override bool IsEmpty()
		{
			if (crlRefs != null && !crlRefs.IsEmpty()) return false;
			if (ocspRefs != null && !ocspRefs.IsEmpty()) return false;
			if (otherRefs != null && !otherRefs.IsEmpty()) return false;

			return true;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the id for the <see cref="CompleteRevocationRefs"/>.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets the CRL refereneces that were obtained for each of the certificates of the certification path used.
		/// </summary>
		public CRLRefs CRLRefs
		{
			get
			{
				// Each group is created on first read, so these getters never return null. An
				// untouched group stays null and IsEmpty skips it.
				if (crlRefs == null)
					crlRefs = new CRLRefs(OwnerDocument);
				return crlRefs;
			}
			// The internal setters let loading code replace a group; a null value is recreated on
			// the next read.
			internal set { crlRefs = value; }
		}

		/// <summary>
		/// Gets the OCSP responses of the certificates of the certification path used.
		/// </summary>
		public OCSPRefs OCSPRefs
		{
			get
			{
				if (ocspRefs == null)
					ocspRefs = new OCSPRefs(OwnerDocument);
				return ocspRefs;
			}
			internal set { ocspRefs = value; }
		}

		/// <summary>
		/// Gets a collection of other revocation refereneces that were obtained for certificates of the certification path
		/// used that do not contain CRL or OCSP references.
		/// </summary>
		public AnyTypeList OtherRefs
		{
			get
			{
				if (otherRefs == null)
					otherRefs = new AnyTypeList(OwnerDocument, Constants.Element.OtherRefs, Constants.Namespace.Xades1_3_2);
				return otherRefs;
			}
			internal set { otherRefs = value; }
		}

		#endregion
	}
}
