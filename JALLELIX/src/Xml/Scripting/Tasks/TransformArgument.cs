/*
 * Holds one named string parameter for an XSLT run and serializes it as an Argument element, with
 * a Name attribute and the value as text.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class TransformArgument : IXmlSerializable
    {
        private const string NameAttribute = "Name";
        private const string ElementName = "Argument";
        private string name;
        private string _value;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            this.name = xmlNavigator.GetAttribute(NameAttribute, "");
            // Value is the navigator's string value, so text from nested elements is joined and
            // any markup is lost.
            this._value = xmlNavigator.Value;
        }
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(ElementName);
            writer.WriteAttributeString(NameAttribute, this.name);
            // WriteString escapes markup characters, so the value reads back as the same text.
            writer.WriteString(this._value);
            writer.WriteEndElement();
        }
    }
}
