using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;
using Org.BouncyCastle.Asn1.Ocsp;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents a list of OCSP responses for a signature.
    /// </summary>
    public class OCSPValues : XmlBoundList<EncapsulatedPKIData>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OCSPValues"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public OCSPValues(XmlDocument ownerDocument)
            : base(ownerDocument, "OCSPValues", XadesSignedXml.XadesNamespace1_3_2, "EncapsulatedOCSPValue")
        {
        }

        /// <summary>
        /// Adds the specified PKI data.
        /// </summary>
        /// <param name="pkiData">The PKI data.</param>
        public void Add(EncapsulatedPKIData pkiData)
        {
            // A null entry is rejected here, so every item in the list can be used without a null
            // check.
            if (pkiData == null)
            {
                throw new ArgumentNullException("pkiData");
            }
            Items.Add(pkiData);
        }

        /// <summary>
        /// Adds the specified OCSP.
        /// </summary>
        /// <param name="response">The response.</param>
        public void Add(BasicOcspResponse response)
        {
            // The response is checked before encoding because GetEncoded is called on it directly
            // below.
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            // The response is wrapped as encoded bytes in a new item that belongs to this list's
            // owner document.
            EncapsulatedPKIData pkiData = new EncapsulatedPKIData(OwnerDocument, ChildLocalName);
            pkiData.Bytes = response.GetEncoded();
            // This goes through the EncapsulatedPKIData overload, so the same null rule applies to
            // both ways of adding.
            Add(pkiData);
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            // Only children named after ChildLocalName (EncapsulatedOCSPValue) become
            // EncapsulatedPKIData items. Any other name is left to the base class.
            if (element.LocalName == ChildLocalName)
            {
                return new EncapsulatedPKIData(OwnerDocument, element.LocalName);
            }
            return base.CreateChild(element);
        }

    }
}
