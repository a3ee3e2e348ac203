/*
 * Binds a variable name to an XPath expression that locates a node relative to a given context
 * node, and reads or writes that node's value. GetNode does the lookup for both UpdateXPath and
 * GetXPath, and creates a missing "display" attribute on demand so it can be written. Mappings
 * round-trip through XML as an "XPathMapping" element with Name and XPath attributes.
 * XPathMappingCollection holds them under an "XPathMappings" node and can copy mappings from
 * another sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.XPath;
using System.Xml;

namespace JALLELIX.Xml
{
    /// <summary>
    /// Represents a mapping of a variable name to an XPath search string
    /// </summary>
    [Serializable]
    public class XPathMapping : IXmlSerializable 
    {
        private string name;
        /// <summary>
        /// Gets or sets the variable name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string xpath;
        /// <summary>
        /// Gets or sets the XPath search used to select the variables value
        /// </summary>
        /// <value>The XPath.</value>
        public string XPath
        {
            get { return xpath; }
            set { xpath = value; }
        }

        
        public XPathNavigator GetNode(XPathNavigator currentNode)
        {
            if (currentNode == null) throw new ArgumentNullException("currentNode");

            // The expression is evaluated relative to currentNode, so a relative path like
            // "Order/@display" starts from that node, not from the document root.
            XPathNavigator navigator = currentNode.SelectSingleNode(xpath);

            if (navigator == null)
            {
                // Only a missing attribute named display is created; any other missing node falls
                // through to the exception below.
                if (xpath.EndsWith("@display"))
                {
                    //try to create the node to set the value
                    XPathNavigator display = null;
                    if (xpath == "@display" )
                    {
                        display = currentNode;
                    }
                    else if (xpath.EndsWith("/@display"))
                    {
                        // For "Order/@display", Remove cuts at the first "/@display" and leaves
                        // "Order", the element that should carry the attribute; if that element is
                        // also missing, display stays null and the lookup fails.
                        string p = xpath.Remove(xpath.IndexOf("/@display"));
                        display = currentNode.SelectSingleNode(p);
                    }

                    if (display != null)
                    {
                        // The attribute is added with an empty value, then the full expression is
                        // run again so the returned navigator points at the new attribute.
                        display.CreateAttribute("", "display", "", "");
                        navigator = currentNode.SelectSingleNode(xpath);
                    }

                }

                if (navigator == null)
                {
                    throw new XPathException(string.Format(CultureInfo.InvariantCulture, "{0} node not found", xpath));
                }
            }

            return navigator;
        }


        public void UpdateXPath(XPathNavigator currentNode, object value)
        {
            // GetNode itself does not check the expression, so this check guards the public read
            // and write paths.
            if (String.IsNullOrEmpty(xpath)) throw new InvalidOperationException("XPath property is not set");

            XPathNavigator navigator = GetNode(currentNode);
            

            if (value is Guid)  // GUIDs are not supported by XML, so best to convert it to a string.
            {
                value = value.ToString();
            }
            else if (value is DBNull)
            {
                // A database null clears the node's value to an empty string instead of being
                // passed to SetTypedValue.
                value = "";
            }

            navigator.SetTypedValue(value);
        }


        public string GetXPath(XPathNavigator currentNode)
        {
            if (String.IsNullOrEmpty(xpath)) throw new InvalidOperationException("XPath property is not set");

            return GetNode(currentNode).Value;
        }

        #region IXmlSerializable Members

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            // GetAttribute returns an empty string when the attribute is absent, so a mapping
            // parsed without XPath makes UpdateXPath and GetXPath throw.
            name = xmlNavigator.GetAttribute("Name", "");
            xpath = xmlNavigator.GetAttribute("XPath", "");
        }

        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement("XPathMapping");

            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("XPath", xpath);

            writer.WriteEndElement();
        }

        #endregion
    }

    [Serializable]
    public class XPathMappingCollection : XmlCollection<XPathMapping>
    {
        
        public XPathMappingCollection()
            : base("XPathMappings")
        { }


        /// <summary>
        /// Each mapping is copied into a new instance and appended, so later edits to the copies do
        /// not touch the source objects; existing items are kept.
        /// </summary>
        public void CopyFrom(IEnumerable<XPathMapping> mappings)
        {
            foreach (XPathMapping map in mappings)
            {
                XPathMapping newMap = new XPathMapping();
                newMap.Name = map.Name;
                newMap.XPath = map.XPath;
                Add(newMap);
            }
        }

    }
}
