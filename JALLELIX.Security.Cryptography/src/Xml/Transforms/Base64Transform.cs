/*
 * Decodes base64 for the signature transform chain. Stream input is read whole and decoded. A node
 * list or document is first reduced to the joined values of its text-like nodes, written as UTF-8
 * into a memory stream and decoded the same way. Each successful path returns a new MemoryStream
 * of the decoded bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Transforms {
    internal class Base64Transform : Transform {

        public Base64Transform(XmlDocument ownerDocument) : base(ownerDocument, "http://www.w3.org/2000/09/xmldsig#base64", new Type[] {
            typeof(Stream), typeof(XmlNodeList), typeof(XmlDocument)
        }) {
        }

        /// <summary>
        /// Values are joined in list order with no separator, so text nodes "QU" and "I=" become
        /// "QUI=", which decodes to the two bytes of "AB"; elements, comments and other kinds are
        /// skipped.
        /// </summary>
        private MemoryStream EncodeNodeList(XmlNodeList nodeList) {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            foreach (XmlNode child in nodeList) {
                switch (child.NodeType) {
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Text:
                    case XmlNodeType.Attribute:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        writer.Write(child.Value);
                        break;
                }
            }
            // Flush pushes the writer's buffered characters into the stream, and rewinding lets
            // the decoder start at the first byte.
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private Stream Base64(Stream stream) {
            byte[] input = BufferHelper.TransferToMemory(stream).ToArray();
            // FromBase64CharArray skips whitespace, so whitespace nodes and wrapped lines do not
            // break decoding; a bad length or character throws FormatException.
            var chars = Encoding.UTF8.GetChars(input);
            return new MemoryStream(Convert.FromBase64CharArray(chars, 0, chars.Length));
        }

        protected override object Perform(XmlDocument ownerDoc, Object input, Type inputType) {
            Stream stream = input as Stream;
            if (stream != null) {
                return Base64(stream);
            }
            XmlNodeList xmlNodeList = input as XmlNodeList;
            if (xmlNodeList != null) {
                return Base64(EncodeNodeList(xmlNodeList));
            }
            XmlDocument xmlDocument = input as XmlDocument;
            if (xmlDocument != null) {
                // "//." yields the document node and all its descendants but no attributes, so
                // attribute values are never decoded on this path.
                return Base64(EncodeNodeList(xmlDocument.SelectNodes("//.")));
            }
            throw new CryptographyException("Invalid input type.");
        }

    }
}
