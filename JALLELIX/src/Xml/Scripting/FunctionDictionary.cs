/*
 * Holds the Function entries of a script, keyed by function name, for the XmlDictionary base to
 * read from and write to XML. Reading takes the key from the Name each Function reports after
 * parsing itself, and writing lets the Function write its own XML.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    [Serializable]
    public class FunctionDictionary : XmlDictionary<string, Function>
    {
        public FunctionDictionary(string xmlNodeName)
            : base(xmlNodeName)
        { }


        protected override void ReadEntry(XPathNavigator xmlNavigator, out string key, out Function value)
        {
            value = new Function();
            value.XmlParse(xmlNavigator);
            key = value.Name;
        }

        protected override void WriteEntry(string key, Function value, XmlWriter writer, XmlSerializationOptions options)
        {
            value.XmlCompile(writer, options);
        }
    }
}
