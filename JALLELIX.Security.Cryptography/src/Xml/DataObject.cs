/*
 * Wraps a ds:Object element so that a XAdES QualifyingProperties can be read from it and written
 * into it. The Id attribute and the QualifyingProperties child are bound to the properties of the
 * same name, and unregistered children stay in the element untouched.
 */
using System.Xml;
using JALLELIX.Security.Cryptography.Xml.Xades;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// A ds:Object of a signature; XAdES keeps its QualifyingProperties in one. Other content of
    /// a loaded Object stays in its element.
    /// </summary>
    public class DataObject : XmlBoundClass
    {
        private string id;
        private QualifyingProperties qualifyingProperties;

        public DataObject(XmlDocument ownerDocument)
            : base(ownerDocument, NonLocalizedStrings.Object, XmlDSigConstants.XmlDigNamespaceUri)
        {
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("QualifyingProperties", XmlNodeType.Element, XadesSignedXml.XadesNamespace1_3_2);
        }

        public override bool IsEmpty()
        {
            if (qualifyingProperties != null && !qualifyingProperties.IsEmpty())
            {
                return false;
            }
            // This is reached only when there are no qualifying properties to write, so a loaded
            // Object that still holds other content counts as non-empty and is written back.
            return OwnerElement.ChildNodes.Count == 0;
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public QualifyingProperties QualifyingProperties
        {
            get
            {
                if (qualifyingProperties == null)
                {
                    qualifyingProperties = new QualifyingProperties(OwnerDocument);
                }
                return qualifyingProperties;
            }
            internal set { qualifyingProperties = value; }
        }
    }
}
