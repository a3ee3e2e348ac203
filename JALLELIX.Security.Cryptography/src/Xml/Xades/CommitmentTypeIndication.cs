using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;

using JALLELIX.Security.Cryptography.Xml.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
	/// <summary>
	/// Indicates that the signer will subscribe to a specific type of commitment. Said type of 
	/// commitment is signified by means of a URI indicating the type or the object ID for the 
	/// type plus additional qualifier information if needed. If the object to be signed has 
	/// multiple commitment types, other instances of the CommitmentTypeIndication element 
	/// shall be used to signify the different commitment types.
	/// </summary>
	public class CommitmentTypeIndication : XmlBoundClass
	{
		private AnyUriList objectReferences;
		private ObjectIdentifier commitmentTypeId;
		private AnyTypeList commitmentTypeQualifiers;

		public CommitmentTypeIndication(XmlDocument ownerDocument)
			: base(ownerDocument, Constants.Element.CommitmentTypeIndication, Constants.Namespace.Xades1_3_2)
		{
			RegisterChild(Constants.Element.CommitmentTypeId, XmlNodeType.Element);
			RegisterList(Constants.Element.ObjectReference, ObjectReferences);
			RegisterChild(Constants.Element.CommitmentTypeQualifiers, XmlNodeType.Element);
		}

		/// <summary>
		/// The indication is non-empty once any of its three parts has content.
		/// </summary>
		public override bool IsEmpty()
		{
			if (commitmentTypeId != null && !commitmentTypeId.IsEmpty())
				return false;
			// The null check is needed because this list is never created on demand; it holds only
			// what a caller assigns.
			if (objectReferences != null && !objectReferences.IsEmpty())
				return false;
			if (commitmentTypeQualifiers != null && !commitmentTypeQualifiers.IsEmpty())
				return false;
			return true;
		}

		#region Properties

		/// <summary>
		/// Gets or sets a common <see cref="AnyUriList"/> instance.
		/// </summary>
		public AnyUriList ObjectReferences
		{
			// Returns null until a caller assigns a list, unlike the other children, which are
			// created on first read.
			get { return objectReferences; }
			set { objectReferences = value; }
		}

		/// <summary>
		/// Gets the <see cref="ObjectIdentifier"/> instance that identifies the commitment.
		/// </summary>
		public ObjectIdentifier CommitmentTypeId
		{
			get
			{
				// Created on first read, so the getter never returns null; an untouched identifier
				// stays null and is skipped by IsEmpty.
				if (commitmentTypeId == null)
					commitmentTypeId = new ObjectIdentifier(OwnerDocument, Constants.Element.CommitmentTypeId);
				return commitmentTypeId;
			}
			internal set { commitmentTypeId = value; }
		}

		public AnyTypeList CommitmentTypeQualifiers
		{
			get
			{
				// The qualifiers list is created on first read, with the CommitmentTypeQualifiers
				// element name in the XAdES namespace.
				if (commitmentTypeQualifiers == null)
					commitmentTypeQualifiers = new AnyTypeList(OwnerDocument, Constants.Element.CommitmentTypeQualifiers, Constants.Namespace.Xades1_3_2);
				return commitmentTypeQualifiers;
			}
			set { commitmentTypeQualifiers = value; }
		}
		#endregion
	}
}
