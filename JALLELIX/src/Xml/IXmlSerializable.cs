using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml
{
    /// <summary>Provides methods for custom XML seriliaziation.</summary>
    public interface IXmlSerializable
    {
        /// <summary>Parses an <see cref="T:System.Xml.XPath.XPathNavigator" />.</summary>
        /// <param name="xmlNavigator">
        /// This navigator references a near the current position of the navigator,
        /// which contains this objects XML content.
        /// </param>
        void XmlParse(XPathNavigator xmlNavigator);

        /// <summary>Performes custom XML serlialization.</summary>
        /// <param name="writer">XML writer</param>
        /// <param name="options">Serialization options</param>
        void XmlCompile(XmlWriter writer, XmlSerializationOptions options);
    }
}
