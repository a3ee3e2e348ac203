using System;
using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignedSignatureProperties an XML Digital Signature
    /// </summary>
    public class SignedSignatureProperties : XmlBoundClass
    {
        /// <summary>
        /// Id Attribute
        /// </summary>
        private string id;
        /// <summary>
        /// Signing time.
        /// </summary>
        private DateTime? signingTime;
        /// <summary>
        /// Signing Certificate
        /// </summary>
        private CertIDList signingCertificate;
        private SignaturePolicyIdentifier signaturePolicyIdentifier;
        private SignatureProductionPlace signatureProductionPlace;
        private SignerRole signerRole;
        private List<TimeStamp> allDataObjectsTimeStamp = new List<TimeStamp>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedSignatureProperties"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public SignedSignatureProperties( XmlDocument ownerDocument ) : base( ownerDocument, "SignedSignatureProperties", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // The child names below must match the XAdES element names exactly.
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("SigningTime", XmlNodeType.Element);
            RegisterChild("SigningCertificate", XmlNodeType.Element);
            RegisterChild("SignaturePolicyIdentifier", XmlNodeType.Element);
            RegisterChild("SignatureProductionPlace", XmlNodeType.Element);
            RegisterChild("SignerRole", XmlNodeType.Element);
            // The timestamp list is registered under XAdESTimeStamp, and CreateChild tests the
            // same name, so that is the name entries are read and written under.
            RegisterList("XAdESTimeStamp", this.allDataObjectsTimeStamp);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Any non-null SigningTime, even DateTime.MinValue, makes the object non-empty.
            if (signingTime != null )
            {
                return false;
            }

            // The objects made by the getters below count only once they hold content. Reading a
            // getter alone does not change emptiness.
            if (signingCertificate != null && !signingCertificate.IsEmpty())
            {
                return false;
            }

            if (signaturePolicyIdentifier != null && !signaturePolicyIdentifier.IsEmpty())
            {
                return false;
            }

            if (signatureProductionPlace != null && !signatureProductionPlace.IsEmpty())
            {
                return false;
            }

            if (signerRole != null && !signerRole.IsEmpty())
            {
                return false;
            }
            // The list is created with the object and never reassigned, so only its count matters.
            if (allDataObjectsTimeStamp != null && allDataObjectsTimeStamp.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            // Only XAdESTimeStamp children become TimeStamp objects. Any other name is left to the
            // base class.
            if (element.LocalName == "XAdESTimeStamp")
            {
                return new TimeStamp(OwnerDocument, element.LocalName);
            }
            return base.CreateChild(element);
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the signing time.
        /// </summary>
        /// <value>The signing time.</value>
        public DateTime? SigningTime
        {
            // SigningTime is nullable, so null means no signing time was set and is treated as
            // absent.
            get { return signingTime; }
            set { signingTime = value; }
        }

        /// <summary>
        /// Gets or sets the signing certificate.
        /// </summary>
        /// <value>The signing certificate.</value>
        public CertIDList SigningCertificate
        {
            get
            {
                if (signingCertificate == null)
                {
                    // The signing certificate list is created on first read under the element name
                    // SigningCertificate.
                    signingCertificate = new CertIDList(OwnerDocument, "SigningCertificate");
                }
                return signingCertificate;
            }
            internal set
            {
                signingCertificate = value;
            }
        }

        /// <summary>
        /// Gets or sets the signature policy identifier.
        /// </summary>
        /// <value>The signature policy identifier.</value>
        public SignaturePolicyIdentifier SignaturePolicyIdentifier
        {
            get 
            {
                if( signaturePolicyIdentifier == null )
                {
                    // The policy identifier is created on first read. It stays empty until its
                    // SignaturePolicyId is assigned.
                    signaturePolicyIdentifier = new SignaturePolicyIdentifier( OwnerDocument );
                }
                return signaturePolicyIdentifier; 
            }
            internal set 
            { 
                signaturePolicyIdentifier = value; 
            }
        }

        /// <summary>
        /// Gets or sets the signature production place.
        /// </summary>
        /// <value>The signature production place.</value>
        public SignatureProductionPlace SignatureProductionPlace
        {
            get 
            {
                if( signatureProductionPlace == null )
                {
                    // The production place is created on first read and stays empty until one of
                    // its address fields is set.
                    signatureProductionPlace = new SignatureProductionPlace( OwnerDocument );
                }
                return signatureProductionPlace; 
            }
            internal set 
            { 
                signatureProductionPlace = value; 
            }
        }

        /// <summary>
        /// Gets or sets the signer role.
        /// </summary>
        /// <value>The signer role.</value>
        public SignerRole SignerRole
        {
            get 
            {
                if( signerRole == null )
                {
                    // The signer role is created on first read and stays empty until one of its
                    // role lists gets content.
                    signerRole = new SignerRole( OwnerDocument );
                }
                return signerRole; 
            }
            internal set 
            { 
                signerRole = value; 
            }
        }

        /// <summary>
        /// Gets all the data objects timestamps.
        /// </summary>
        /// <value>All the data objects timestamps.</value>
        public IList<TimeStamp> AllDataObjectsTimeStamp
        {
            // The same list instance that was registered is returned, so entries added here are
            // picked up.
            get { return allDataObjectsTimeStamp; }
        }
    }
}
