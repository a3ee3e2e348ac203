using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Attribute access for the bound classes. Attributes in the element's own namespace are
    /// written unqualified, as XML-DSig and XAdES attributes are.
    /// </summary>
    internal static class XmlHelper
    {
        public static string GetAttributeValue(XmlElement element, string name, string namespaceUri)
        {
            XmlAttribute attribute = element.GetAttributeNode(name);
            if (attribute == null && !string.IsNullOrEmpty(namespaceUri))
            {
                attribute = element.GetAttributeNode(name, namespaceUri);
            }
            return attribute == null ? null : attribute.Value;
        }

        public static void SetAttribute(XmlElement element, string name, string namespaceUri, string value)
        {
            if (name.StartsWith("xmlns:"))
            {
                XmlAttribute declaration = element.OwnerDocument.CreateAttribute(name, "http://www.w3.org/2000/xmlns/");
                declaration.Value = value;
                element.SetAttributeNode(declaration);
            }
            else
            {
                element.SetAttribute(name, value);
            }
        }
    }
}
