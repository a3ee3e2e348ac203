/*
 * Represents a tracking record made of a Guid number and an optional note. The record travels
 * either as a DER-encoded ASN.1 UTF8 string or as a Track XML element in the urn:track-schema
 * namespace. Encode and Decode pack both values into one string, while the ItemBase overrides
 * write and read them as Number and Note child elements. The Schema property and GetProviderSchema
 * describe that XML shape to XmlSerializer.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Serialization.Advanced;

using JALLELIX.Xml;
using Org.BouncyCastle.Asn1;

namespace JALLELIX.ESign
{
    [Serializable]
    [XmlRoot(ElementName = "Track", DataType = "Track", Namespace = "urn:track-schema", IsNullable = false)]
    [XmlSchemaProvider("GetProviderSchema")]
    public class TrackAttribute : ItemBase
    {
        #region Protected Members

        protected override XmlSchema Schema
        {
            get
            {
                string xmlSchema = @"<xs:schema id=""TrackSchema"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns=""urn:track-schema"">
      <xs:element name=""Track"" type=""Track"" />      
      <xs:complexType name=""Track"">
        <xs:sequence>
          <xs:element minOccurs=""0"" maxOccurs=""1"" name=""Number"" type=""xs:string"" />	
          <xs:element minOccurs=""0"" maxOccurs=""1"" name=""Note"" type=""xs:string"" />
        </xs:sequence>
      </xs:complexType>       
    </xs:schema>";

                XmlSchema schema = XmlSchema.Read(new StringReader(xmlSchema), null);
                schema.Namespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
                // The inline schema only declares urn:track-schema as its default namespace. Its
                // target namespace is set here from TargetNamespace, and elements are made
                // qualified to match the namespaced elements that XmlCompileCore writes.
                schema.TargetNamespace = TargetNamespace;
                schema.AttributeFormDefault = XmlSchemaForm.Unqualified;
                schema.ElementFormDefault = XmlSchemaForm.Qualified;

                return schema;
            }
        }

        #endregion

        #region Public Fields

        public static readonly string OID = "1.3.6.1.4286.5.7.1.1";

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves number at its default value and note null, for use before XML parsing or by
        /// GetProviderSchema.
        /// </summary>
        public TrackAttribute()
            : base(NODE_TRACK, "urn:track-schema")
        {
        }

        public TrackAttribute(Guid number, string note)
            : base(NODE_TRACK, "urn:track-schema")
        {
            this.number = number;
            this.note = note;
        }
    
        #endregion

        #region Private Members

        private const string NODE_TRACK = "Track";
        private const string FIELD_NUMBER = "Number";
        private const string FIELD_NOTE = "Note";

        private Guid number;
        private string note;

        #endregion

        #region Public  Members

        public Guid Number
        {
            get { return number; }
        }

        public string Note
        {
            get { return note; }
            set 
            { 
                note = value; 
            }
        }

        public static XmlQualifiedName GetProviderSchema(XmlSchemaSet schemaSet)
        {
            // A throwaway instance supplies the schema through the IXmlSerializable interface,
            // since this method is static.
            System.Xml.Serialization.IXmlSerializable serializable = new TrackAttribute();
            XmlSchema schema = serializable.GetSchema();
            if (!schemaSet.Contains(schema))
            {
                schemaSet.Add(schema);
            }

            return new XmlQualifiedName(NODE_TRACK, schema.TargetNamespace);
        }

        #endregion

        #region Encode/Decode ASN.1

        public byte[] Encode()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the note starts at index 32.
            // For example, a note of "abc" yields a 35-character string, while a null note adds
            // nothing.
            string buffer = number.ToString("N") + note;
            return new DerUtf8String(buffer).GetDerEncoded();
        }

        public static TrackAttribute Decode(byte[] buffer)
        {
            // Any ASN.1 string type is accepted, and the cast throws if the bytes decode to
            // something else.
            IAsn1String asn1Text = (IAsn1String)Asn1Object.FromByteArray(buffer);
            string asn1String = asn1Text.GetString();

            Guid number = new Guid(asn1String.Substring(0, 32));
            // Reverses Encode by treating everything after the 32 digits as the note, so a note
            // that was null when encoded comes back as an empty string.
            string note = asn1String.Substring(32);

            return new TrackAttribute(number, note);
        }

        #endregion

        #region Xml Serialization

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteElementString(FIELD_NUMBER, TargetNamespace, number.ToString("N"));
            // Note is left out when null, which the schema's minOccurs of 0 allows.
            if (note != null)
            {
                writer.WriteElementString(FIELD_NOTE, TargetNamespace, note);
            }
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            number = new Guid(ParseProperty(xmlNavigator, FIELD_NUMBER));
            note = ParseProperty(xmlNavigator, FIELD_NOTE);
        }

        #endregion
    }
}
