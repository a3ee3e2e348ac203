/*
 * Binds a XAdES DocumentationReferences element to a list of AnyUri items named
 * DocumentationReference.
 */
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    public class DocumentationReferences : XmlBoundList<AnyUri>
    { 
        public DocumentationReferences( XmlDocument ownerDocument )
            :base( ownerDocument, "DocumentationReferences", XadesSignedXml.XadesNamespace1_3_2, "DocumentationReference" )
        {
            // Registers the inherited Items list under the same child name that CreateChild
            // matches.
            RegisterList("DocumentationReference", this.Items);
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            // Elements whose local name equals ChildLocalName become AnyUri items, and every other
            // element goes to the base implementation.
            if (element.LocalName == ChildLocalName)
            {
                return new AnyUri(OwnerDocument, element.LocalName);
            }
            return base.CreateChild(element);
        }

    }
}
