/*
 * Shared base for items that serialize to XML through two interfaces:
 * JALLELIX.Xml.IXmlSerializable and the .NET XmlSerializer's IXmlSerializable. XmlCompile wraps
 * the subclass's XmlCompileCore output in an element named by nodeName and targetNamespace. When
 * it is called from WriteXml, the systemSerialization flag suppresses that wrapper. Reading hands
 * an XPathNavigator to XmlParseCore, and the ParseProperty helpers let subclasses locate a child
 * element or attribute and convert its text to a requested type.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using JALLELIX.Xml;

namespace JALLELIX.ESign
{
    /// <summary>
    /// Base for items that write and read themselves through both the JALLELIX.Xml interface and the
    /// standard .NET XmlSerializer. Subclasses supply only the element content.
    /// </summary>
    public abstract class ItemBase : JALLELIX.Xml.IXmlSerializable, System.Xml.Serialization.IXmlSerializable
	{
        private string nodeName;
        private string targetNamespace;
        /// <summary>
        /// This flag is true only while WriteXml runs, and it tells XmlCompile to skip its own
        /// start and end element.
        /// </summary>
        protected bool systemSerialization;

        public ItemBase(string nodeName) : this(nodeName, "") { }

        public ItemBase(string nodeName, string targetNamespace)
        {
            this.nodeName = nodeName;
            this.targetNamespace = targetNamespace;
        }

        internal string NodeName 
        {
            get { return this.nodeName; }
        }

        internal string TargetNamespace
        {
            get { return this.targetNamespace; }
        }

        protected XPathNavigator FindProperty(XPathNavigator navigator, string name)
        {
            return FindProperty(navigator, name, false);
        }

        protected XPathNavigator FindProperty(XPathNavigator navigator, string name, bool isAttribute)
        {
            if (isAttribute)
            {
                return navigator.SelectSingleNode("@" + name);
            }
            else
            {
                foreach (XPathNavigator n in navigator.SelectChildren(name, this.TargetNamespace))
                {
                    return n;
                }
            }
            return null;
        }

        protected string ParseProperty(XPathNavigator navigator, string name)
        {
            return ParseProperty(navigator, name, false);
        }

        protected string ParseProperty(XPathNavigator navigator, string name, bool isAttribute)
        {
            string value = null;
            ParseProperty(navigator, name, out value, isAttribute);
            return value;
        }

        protected bool ParseProperty<T>(XPathNavigator navigator, string name, out T value)
        {
            return ParseProperty(navigator, name, out value, false);
        }

        /// <summary>
        /// Returns false and leaves value at default(T) when no node is found. Otherwise it
        /// converts the node text with ValueAs. For T = string, a missing node therefore yields
        /// null.
        /// </summary>
        protected bool ParseProperty<T>(XPathNavigator navigator, string name, out T value, bool isAttribute)
        {
            value = default(T);
            XPathNavigator node = FindProperty(navigator, name, isAttribute);
            if (node != null)
            {
                value = (T)node.ValueAs(typeof(T));
                return true;
            }
            return false;
        }

        protected virtual XmlSchema Schema
        {
            get { return null; }
        }

        void JALLELIX.Xml.IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // With an empty namespace the element is written without one. Otherwise it is placed
            // in TargetNamespace.
            if (!this.systemSerialization)
            {
                if (string.IsNullOrEmpty(this.TargetNamespace))
                {
                    writer.WriteStartElement(this.nodeName);
                }
                else
                {
                    writer.WriteStartElement(this.nodeName, this.TargetNamespace);
                }
            }

            this.XmlCompileCore(writer, options);

            if (!this.systemSerialization)
            {
                writer.WriteEndElement();
            }
        }

        void JALLELIX.Xml.IXmlSerializable.XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
            {
                throw new ArgumentNullException("xmlNavigator");
            }
            this.XmlParseCore(xmlNavigator);
        }

        #region System XML Serializer
        XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return this.Schema;
        }

        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            string inner = null;
            
            // ReadInnerXml returns the content inside the current element and moves the reader
            // past that element.
            inner = reader.ReadInnerXml();
            // Rebuilds a standalone element named NodeName around that content so it can be passed
            // to XmlHelper.Deserialize together with this instance.
            string xml = string.Format("<{0}>{1}</{0}>", this.NodeName, inner);
            XmlHelper.Deserialize(xml, this);
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Set before compiling so the outer element is left to the caller. The finally block
            // clears the flag even if XmlCompileCore throws, so later direct XmlCompile calls
            // still write the wrapper.
            this.systemSerialization = true;
            try
            {
                ((JALLELIX.Xml.IXmlSerializable)this).XmlCompile(writer, 0);
            }
            finally
            {
                this.systemSerialization = false;
            }
        }
        #endregion

        #region Abstract
        /// <summary>
        /// Subclasses write only the inner content here, since XmlCompile handles the wrapping
        /// element.
        /// </summary>
        protected abstract void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options);
        /// <summary>
        /// Receives the navigator that XmlParse was given, after XmlParse has rejected null.
        /// </summary>
        protected abstract void XmlParseCore(XPathNavigator xmlNavigator);
        #endregion
    }
}
