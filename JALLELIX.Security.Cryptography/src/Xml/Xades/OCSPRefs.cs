using System;
using System.Xml;
using Org.BouncyCastle.Asn1.Ocsp;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an array of OCSPRef.
    /// </summary>
    public class OCSPRefs : XmlBoundList<OCSPRef>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OCSPRefs"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public OCSPRefs(XmlDocument ownerDocument)
            : base(ownerDocument, "OCSPRefs", XadesSignedXml.XadesNamespace1_3_2, "OCSPRef")
        {
        }

        /// <summary>
        /// Adds the specified reference.
        /// </summary>
        /// <param name="reference">The reference.</param>
        public void Add(OCSPRef reference)
        {
            // A null entry is rejected here, so every item in the list can be used without a null
            // check.
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            Items.Add(reference);
        }

        /// <summary>
        /// Adds a reference to the specified OCSP response.
        /// </summary>
        /// <param name="response">The OCSP response.</param>
        public void Add(BasicOcspResponse response)
        {
            // The order matters. The digest algorithm is read from the reference's default
            // DigestMethod before hashing, so the hash matches the algorithm written with it.
            OCSPRef reference = new OCSPRef(OwnerDocument);
            // ProducedAt and ResponderID are copied from the response's signed data. ResponderID
            // is stored as its ToString text.
            reference.OCSPIdentifier.ProducedAt = response.TbsResponseData.ProducedAt.ToDateTime();
            reference.OCSPIdentifier.ResponderID = response.TbsResponseData.ResponderID.ToString();
            IDigestAlgorithm digest = DigestFactory.CreateDigest(reference.DigestAlgAndValue.DigestMethod.Algorithm);
            // The digest covers the whole DER encoding of the response, not only the signed
            // response data.
            reference.DigestAlgAndValue.DigestValue.Bytes = digest.ComputeDigest(response.GetEncoded());
            Add(reference);
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            // Only children whose name matches ChildLocalName become OCSPRef items. Any other name
            // is left to the base class.
            if (element.LocalName == ChildLocalName)
            {
                return new OCSPRef(OwnerDocument);
            }
            return base.CreateChild(element);
        }
    }
}
