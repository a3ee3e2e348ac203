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
	/// Provides a way to identify a CRL.
	/// </summary>
	public class CRLIdentifier : XmlBoundClass
	{
		private string uri;
		private string issuer;
		/// <summary>
		/// Nullable so that an unset time can be told apart from any time that was set.
		/// </summary>
		private DateTime? issueTime;
		private int number;

		public CRLIdentifier(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CRLIdentifier, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Attribute.URI, XmlNodeType.Attribute);
			RegisterChild(Constants.Element.Issuer, XmlNodeType.Element);
			RegisterChild(Constants.Element.IssueTime, XmlNodeType.Element);
			RegisterChild(Constants.Element.Number, XmlNodeType.Element);
		}


		/// <summary>
		/// The URI is ignored, and Number 0 counts as unset; an identifier with only Number = 0 and
		/// a URI is empty.
		/// </summary>
		public override bool IsEmpty()
		{
			if (!string.IsNullOrEmpty(issuer)) return false;
			if (issueTime != null) return false;
			if (number != 0) return false;

			return true;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the uri of the CRL.
		/// </summary>
		public string URI
		{
			get { return uri; }
			set { uri = value; }
		}

		/// <summary>
		/// Gets or sets the issuer.
		/// </summary>
		public string Issuer
		{
			get { return issuer; }
			set { issuer = value; }
		}

		/// <summary>
		/// Gets the issue time.
		/// </summary>
		public DateTime IssueTime
		{
			// An unset time reads back as DateTime.MinValue. Setting any value, even MinValue,
			// marks the time as present for IsEmpty.
			get { if (issueTime.HasValue) return issueTime.Value; else return DateTime.MinValue; }
			set { issueTime = value; }
		}

		/// <summary>
		/// Gets or sets the number.
		/// </summary>
		public int Number
		{
			get { return number; }
			set { number = value; }
		}
		#endregion
	}
}
