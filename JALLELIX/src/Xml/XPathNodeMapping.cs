/*
 * Copies XML content from a node in one document to a node in another, with each node found by its
 * own XPath expression. A mapping holds the Source and Target expressions and round-trips as a
 * "Mapping" element with those two attributes. XPathNodeMappingCollection applies its mappings one
 * by one against the same pair of roots.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;

namespace JALLELIX.Xml
{
    [Serializable]
    public class XPathNodeMapping : IXmlSerializable
    {
        private string source;
        public string Source 
        {
            get { return source; }
            set { source = value; }
        }

        private string target;

        public string Target
        {
            get { return target; }
            set { target = value; }
        }



        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement("Mapping");

            writer.WriteAttributeString("Source", source);
            writer.WriteAttributeString("Target", target);

            writer.WriteEndElement();
        }


        public void XmlParse(XPathNavigator xmlNavigator)
        {
            source = xmlNavigator.GetAttribute("Source", "");
            target = xmlNavigator.GetAttribute("Target", "");
        }

        public void CopyContent(XPathNavigator sourceRoot, XPathNavigator targetRoot)
        {
            // Empty and null expressions are both rejected here with ArgumentNullException, before
            // any lookup.
            if (string.IsNullOrEmpty(source))
                throw new ArgumentNullException("Source");
            if (string.IsNullOrEmpty(target))
                throw new ArgumentNullException("Target");

            XPathNavigator sourceNavigator = sourceRoot.SelectSingleNode(source);

            // Both lookups must succeed before anything changes, so a missing target leaves the
            // target document untouched.
            if (sourceNavigator == null)
                throw new ArgumentOutOfRangeException("Could not find path " + source + " in source xml.");

            XPathNavigator targetNavigator = targetRoot.SelectSingleNode(Target);

            if (targetNavigator == null)
                throw new ArgumentOutOfRangeException("Could not find path " + target + " in target xml.");

            // The target's existing children are replaced wholesale by the source's inner markup;
            // the target element itself and its attributes stay.
            targetNavigator.InnerXml = sourceNavigator.InnerXml;
        }
    }

    public class XPathNodeMappingCollection : XmlCollection<XPathNodeMapping>
    {
        public void CopyContents(XPathNavigator sourceRoot, XPathNavigator targetRoot)
        {
            // Mappings run in list order, so a later mapping onto the same target overwrites an
            // earlier one, and the first failure stops the loop while earlier copies remain
            // applied.
            foreach (XPathNodeMapping mapping in this)
            {
                mapping.CopyContent(sourceRoot, targetRoot);
            }
        }

        public XPathNodeMappingCollection(string xmlNodeName) : base (xmlNodeName) 
        { }
    }
}
