using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml;
using System.Collections.ObjectModel;

namespace JALLELIX.Xml
{
    /// <summary>
    /// Base for collections that write themselves as one wrapper element with each item's XML
    /// inside it. Subclasses supply the wrapper name and the item factory.
    /// </summary>
    [Serializable]
    public abstract class XmlCollection<T> : Collection<T>, IXmlSerializable where T : IXmlSerializable
    {
        private string xmlNamespace;
        private string xmlNodeName;

        /// <summary>Initializes a new instance of the <see cref="XmlCollection&lt;T&gt;"/> class.</summary>
        /// <param name="xmlNodeName">Name of the XML node.</param>
        protected XmlCollection(string xmlNodeName)
            : this(xmlNodeName, null) { }

        /// <summary>
        /// The node name must not be null or empty because it becomes the wrapper element name. A
        /// null namespace writes the element with no namespace.
        /// </summary>
        protected XmlCollection(string xmlNodeName, string ns)
        {
            if (String.IsNullOrEmpty(xmlNodeName))
            {
                throw new ArgumentNullException("xmlNodeName");
            }
            this.xmlNodeName = xmlNodeName;
            this.xmlNamespace = ns;
        }

        /// <summary>Gets the XML namespace.</summary>
        /// <value>The XML namespace.</value>
        public string XmlNamespace { get { return xmlNamespace; } }

        /// <summary>Gets or sets the name of the XML node.</summary>
        /// <value>The name of the XML node.</value>
        public string XmlNodeName { get { return xmlNodeName; } set { xmlNodeName = value; } }

        /// <summary>Creates the child instance.</summary>
        /// <param name="xmlNavigator">The XML navigator.</param>
        /// <param name="dismissParsing">if set to <c>true</c> [dismiss parsing].</param>
        protected virtual T CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return Activator.CreateInstance<T>();
        }

        /// <summary>Called when [XML parser core].</summary>
        /// <param name="xmlNavigator">The XML navigator.</param>
        protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
        {
            XPathNodeIterator i = xmlNavigator.SelectChildren(XPathNodeType.Element);
            // The items are built into a buffer before Clear, so an exception during parsing
            // leaves the existing items untouched.
            List<T> buffer = new List<T>(i.Count);
            foreach (XPathNavigator n in i)
            {
                bool dismissParsing = false;
                T obj = CreateChildInstance(n, ref dismissParsing);
                if (!dismissParsing)
                {
                    obj.XmlParse(n);
                }
                buffer.Add(obj);
            }
            Clear();
            buffer.ForEach(Add);
        }

        /// <summary>XMLs the parse.</summary>
        /// <param name="xmlNavigator">The XML navigator.</param>
        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
            {
                throw new ArgumentNullException("xmlNavigator");
            }
            // Both parse and compile lock on the collection instance, so a parse cannot interleave
            // with a compile of the same collection.
            lock (this)
            {
                XmlParseCore(xmlNavigator);
            }
        }

        /// <summary>Called when [XML compile core].</summary>
        /// <param name="writer">The writer.</param>
        /// <param name="options">The options.</param>
        protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            foreach (T item in this)
            {
                item.XmlCompile(writer, options);
            }
        }

        /// <summary>XMLs the compile.</summary>
        /// <param name="writer">The writer.</param>
        /// <param name="options">The options.</param>
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            lock (this)
            {
                writer.WriteStartElement(xmlNodeName, xmlNamespace);
                XmlCompileCore(writer, options);
                writer.WriteEndElement();
            }
        }
    }
}
