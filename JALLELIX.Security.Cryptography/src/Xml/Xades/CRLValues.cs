using System;
using System.Xml;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents a list of CRL for a signature.
    /// </summary>
    public class CRLValues : XmlBoundList<EncapsulatedPKIData>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CRLValues"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public CRLValues( XmlDocument ownerDocument )
            :base( ownerDocument, "CRLValues", XadesSignedXml.XadesNamespace1_3_2, "EncapsulatedCRLValue" )
        {
        }

        /// <summary>
        /// Adds the specified PKI data.
        /// </summary>
        /// <param name="pkiData">The PKI data.</param>
        public void Add( EncapsulatedPKIData pkiData )
        {
            // A null entry is rejected here, so every item in the list can be used without a null
            // check.
            if( pkiData == null )
            {
                throw new ArgumentNullException( "pkiData" );
            }
            Items.Add( pkiData );
        }

        /// <summary>
        /// Adds the specified CRL.
        /// </summary>
        /// <param name="crl">The crl.</param>
        public void Add( X509Crl crl )
        {
            // The CRL is checked before encoding because GetEncoded is called on it directly
            // below.
            if( crl == null )
            {
                throw new ArgumentNullException( "crl" );
            }
            // The CRL is wrapped as encoded bytes in a new item that belongs to this list's owner
            // document, so it can be placed in the same XML tree.
            EncapsulatedPKIData pkiData = new EncapsulatedPKIData( this.OwnerDocument, "EncapsulatedCRLValue" );
            pkiData.Bytes = crl.GetEncoded();
            // This goes through the EncapsulatedPKIData overload, so the same null rule applies to
            // both ways of adding.
            this.Add( pkiData );
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild( XmlElement element )
        {
            // Only children named EncapsulatedCRLValue become EncapsulatedPKIData items, and they
            // keep the element's local name. Any other name is left to the base class.
            if (element.LocalName == "EncapsulatedCRLValue")
            {
                return new EncapsulatedPKIData(OwnerDocument, element.LocalName);
            }
            return base.CreateChild( element );
        }

    }
}
