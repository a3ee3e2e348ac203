namespace JALLELIX.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using System.Xml.Serialization;

    /// <summary>
    /// Provides miscellenous facilties to handle XML.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Formats XML by reading the given XMI string and
        /// rewriting it hierarchically with proper alignment. 
        /// If the given string is not a well formed XML, 
        /// it is returned unchanged.
        /// </summary>
        /// <param name="xml">The XML to re-format.</param>
        /// <returns>
        /// The formatted or the same XML if the input <paramref name="xml"/> is not well-formed. 
        /// </returns>
        /// <example>
        /// <code>
        ///  static void Main() {
        ///     var xml = XmlHelper.FormatXml("<enum><item name=\"a\"/><item name=\"b\"/></enum>");
        ///  }
        /// 
        /// <!-- output -->
        ///  
        ///  <enum>
        ///     <item name="a"/>
        ///     <item name="b"/>
        ///  </enum>
        /// </code>
        /// </example>
        public static string FormatXml(string xml)
        {
            // Null or empty input is returned as is, and malformed XML comes back unchanged
            // instead of throwing.
            if (String.IsNullOrEmpty(xml)) { return xml; }
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            document.XmlResolver = null;
            try
            {
                document.LoadXml(xml);
                return FormatXml(document);
            }
            catch (XmlException) { return xml; }
        }

        /// <summary>
        /// Formats an XML DOM object by writing it hierarchically with proper alignment.
        /// </summary>
        /// <param name="dom">The XML DOM object that has been loaded with XML data.</param>
        /// <returns>The formatted XML string.</returns>
        public static string FormatXml(XmlNode dom)
        {
            if (dom == null)
            {
                throw new ArgumentNullException("dom");
            }

            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Auto conformance lets the method format any node, including fragments, and not only
            // complete documents.
            settings.ConformanceLevel = ConformanceLevel.Auto;
            XmlWriter writer = XmlWriter.Create(sb, settings);
            dom.WriteTo(writer);
            writer.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Serializes <paramref name="objectInstance"/> into XML.
        /// </summary>
        /// <param name="objectInstance">The object to serialize.</param>
        /// <returns>string with serialized data</returns>
        public static string Serialize(IXmlSerializable objectInstance)
        {
            return Serialize(objectInstance, XmlSerializationOptions.Minimal);
        }

        private static XmlWriterSettings CreateWriterSettings(XmlSerializationOptions options)
        {
            return new XmlWriterSettings
            {
                Indent = (options & XmlSerializationOptions.Format) == XmlSerializationOptions.Format,
                OmitXmlDeclaration = (options & XmlSerializationOptions.OmitXmlDeclaration) == XmlSerializationOptions.OmitXmlDeclaration,
                Encoding = new UTF8Encoding(false)
            };
        }

        /// <summary>
        /// Serializes <paramref name="objectInstance"/> into XML.
        /// </summary>
        /// <param name="objectInstance">The object to serialize.</param>
        /// <param name="options">More options to serialize <paramref name="objectInstance"/> into XML.</param>
        /// <returns>string with serialized data</returns>
        public static string Serialize(IXmlSerializable objectInstance, XmlSerializationOptions options)
        {
            string xml = null;
            if (objectInstance == null)
            {
                throw new ArgumentNullException("objectInstance");
            }
            XmlWriterSettings settings = CreateWriterSettings(options);
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    objectInstance.XmlCompile(writer, options);
                    writer.Close();
                }
                // The writer must be closed first so that everything is flushed into the stream.
                // Decoding uses the same encoding the writer used.
                xml = settings.Encoding.GetString(stream.ToArray());
                stream.Close();
            }
            if ((options & XmlSerializationOptions.ReplaceTab) == XmlSerializationOptions.ReplaceTab)
            {
                xml = xml.Replace("\t", "    ");
            }
            return xml;
        }

        /// <summary>
        /// Serializes <paramref name="objectInstance"/> into XML.
        /// </summary>
        /// <param name="objectInstance">The object to serialize.</param>
        /// <param name="output">The output stream.</param>
        /// <param name="options">More options to serialize <paramref name="objectInstance"/> into XML.</param>
        public static void Serialize(IXmlSerializable objectInstance, Stream output, XmlSerializationOptions options)
        {
            if (objectInstance == null)
            {
                throw new ArgumentNullException("objectInstance");
            }
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            XmlWriterSettings settings = CreateWriterSettings(options);
            // The using block disposes the writer, which by default also closes the caller's
            // output stream.
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                objectInstance.XmlCompile(writer, options);
            }
        }

        /// <summary>
        /// Deserializes <paramref name="graph"/> onto <paramref name="objectInstance"/>.
        /// </summary>
        /// <param name="graph">The serialized data in string format.</param>
        /// <param name="objectInstance">The instance to initialize with <paramref name="graph"/> data.</param>
        public static void Deserialize(string graph, IXmlSerializable objectInstance)
        {
            if (String.IsNullOrEmpty(graph))
            {
                throw new ArgumentNullException("graph");
            }
            if (objectInstance == null)
            {
                throw new ArgumentNullException("objectInstance");
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(graph);
            // Parsing starts at the root element, not at the document node.
            objectInstance.XmlParse(document.DocumentElement.CreateNavigator());
        }

        /// <summary>
        /// Deserializes <paramref name="bytes"/> onto <paramref name="objectInstance"/>.
        /// </summary>
        /// <param name="bytes">XML serialized array of data in bytes.</param>
        /// <param name="objectInstance">The instance to initialize with <paramref name="bytes"/> data.</param>
        public static void Deserialize(byte[] bytes, IXmlSerializable objectInstance)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }
            using (MemoryStream input = new MemoryStream(bytes))
            {
                Deserialize(input, objectInstance);
            }
        }

        /// <summary>
        /// Deserializes <paramref name="stream"/> onto <paramref name="objectInstance"/>.
        /// </summary>
        /// <param name="stream">XML serialized stream</param>
        /// <param name="objectInstance">The instance to initialize with <paramref name="stream"/> data.</param>
        public static void Deserialize(Stream stream, IXmlSerializable objectInstance)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (objectInstance == null)
            {
                throw new ArgumentNullException("objectInstance");
            }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);
            objectInstance.XmlParse(document.DocumentElement.CreateNavigator());
        }

        /// <summary>
        /// Deserializes <paramref name="reader"/> onto <paramref name="objectInstance"/>.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="objectInstance">The instance to initialize with <paramref name="reader"/> data.</param>
        public static void Deserialize(XmlReader reader, IXmlSerializable objectInstance)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (objectInstance == null)
            {
                throw new ArgumentNullException("objectInstance");
            }
            XmlDocument document = new XmlDocument();
            // Unlike the other overloads, no resolver is cleared here, so the reader's own
            // settings decide how external resources are handled.
            document.Load(reader);
            objectInstance.XmlParse(document.DocumentElement.CreateNavigator());
        }

        /// <summary>
        /// Clone an XML serializable object.
        /// </summary>
        /// <typeparam name="T">The type of the object to clone.</typeparam>
        /// <param name="objectToClone">The object to clone.</param>
        /// <returns>The cloned object.</returns>
        public static T CloneObject<T>(T objectToClone) where T : IXmlSerializable
        {
            if (objectToClone == null)
            {
                throw new ArgumentNullException("objectToClone");
            }
            T cloned = Activator.CreateInstance<T>();
            using (MemoryStream output = new MemoryStream())
            {
                Serialize(objectToClone, output, XmlSerializationOptions.Minimal);
                // The stream is rewound so that deserialization reads from the start.
                output.Position = 0;
                Deserialize(output, cloned);
                return cloned;
            }
        }

        /// <summary>
        /// Updates <paramref name="target"/> with <paramref name="source"/>
        /// </summary>
        /// <param name="source">Object from which values are to be copied.</param>
        /// <param name="target">Object on which values are to be updated .</param>
        public static void UpdateObject(IXmlSerializable source, IXmlSerializable target)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            if (target == null) { throw new ArgumentNullException("target"); }

            using (MemoryStream stream = new MemoryStream())
            {
                Serialize(source, stream, XmlSerializationOptions.Minimal);
                stream.Position = 0;
                Deserialize(stream, target);
            }
        }

        /// <summary>
        /// Transfers the XML to target using the reader provided.
        /// This method is typically used to deal with in-line XML during
        /// XML reading operation. In such situations, we may need to query
        /// or read data in advanced ways and not just to load in XML document.
        /// </summary>
        /// <param name="reader">The XML reader to read in XML.</param>
        /// <param name="targetStream">The stream to store the XML.</param>
        public static void TransferXml(XmlReader reader, Stream targetStream)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }
            if (targetStream == null) { throw new ArgumentNullException("targetStream"); }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(targetStream, settings))
            {
                // With defattr set to true, attributes that come from schema or DTD defaults are
                // copied too.
                writer.WriteNode(reader, true);
            }
        }

        /// <summary>
        /// Transfers the XML to target string using the reader provided.
        /// This method is typically used to deal with in-line XML during
        /// XML reading operation. In such situations, we may need to query
        /// or read data in advanced ways and not just to load in XML document.
        /// </summary>
        /// <param name="reader">The XML reader to read in XML.</param>
        /// <returns>string</returns>
        public static string TransferXmlToString(XmlReader reader)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }

            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                writer.WriteNode(reader, true);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Transfers the XML to target byte array using the reader provided.
        /// This method is typically used to deal with in-line XML during
        /// XML reading operation. In such situations, we may need to query
        /// or read data in advanced ways and not just to load in XML document.
        /// </summary>
        /// <param name="reader">The XML reader to read in XML.</param>
        /// <returns>byte array</returns>
        public static byte[] TransferXml(XmlReader reader)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }

            using (MemoryStream stream = new MemoryStream())
            {
                TransferXml(reader, stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Copts the byte to reader.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public static XmlReader TransferXml(byte[] bytes)
        {
            if (bytes == null) { throw new ArgumentNullException("bytes"); }
            // The stream is not disposed here. It lives as long as the returned reader, and the
            // caller should dispose the reader.
            return XmlReader.Create(new MemoryStream(bytes));
        }

        /// <summary>
        /// Returns a new XSD document as an <see cref="XmlSchema"/> instance that 
        /// matches the structure of the given XML document.
        /// </summary>
        /// <param name="xml">The XML document instance.</param>
        /// <returns>The XSD schema object.</returns>
        public static XmlSchema GenerateSchema(XPathNavigator xml)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }
            XmlSchema schema = new XmlSchema();
            schema.Items.Add(BuildSchemaElement(xml));
            return schema;
        }

        /// <summary>
        /// Returns a new XSD document as an <see cref="XmlSchema"/> instance that 
        /// matches the structure of the given XML string.
        /// </summary>
        /// <param name="xml">The XML string.</param>
        /// <returns>The XSD schema object.</returns>
        public static XmlSchema GenerateSchema(string xml)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            return GenerateSchema(document.DocumentElement.CreateNavigator());
        }

        /// <summary>
        /// Updates an XSD <paramref name="element"/> to match the 
        /// structure of <paramref name="xml"/> XML document.
        /// </summary>
        /// <param name="xml">The XML document.</param>
        /// <param name="element">The <see cref="XmlSchemaElement"/> instance to update with the given XML document.</param>
        public static void UpdateSchema(XPathNavigator xml, XmlSchemaElement element)
        {
            UpdateElement(xml, element);
        }

        /// <summary>
        /// Removes the namespaces from XML.
        /// </summary>
        /// <param name="input">The input XML reader to use for removing namespaces.</param>
        /// <param name="output">The output XML writer object through which new XML devoid of namespaces is to be captured.</param>
        /// <remarks>
        /// Because of the technique of processing, the node values are preserved with
        /// appropraite localities. 
        /// </remarks>
        public static void ClearAllNameSpaces(XmlReader input, XmlWriter output)
        {
            while (input.Read())
            {
                switch (input.NodeType)
                {
                    case XmlNodeType.Element:
                        output.WriteStartElement(input.LocalName);
                        if (input.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (input.Prefix != "xmlns" && input.Name != "xmlns")
                                {
                                    output.WriteAttributeString(input.LocalName, input.Value);
                                }
                            } while (input.MoveToNextAttribute());
                            // The reader is moved back to the element so that IsEmptyElement
                            // reports on the element and not on the last attribute.
                            input.MoveToElement();
                        }
                        if (input.IsEmptyElement)
                        {
                            // An empty element raises no EndElement event, so it is closed here.
                            output.WriteEndElement();
                        }
                        break;
                    case XmlNodeType.CDATA:
                        output.WriteCData(input.Value);
                        break;
                    case XmlNodeType.Text:
                        output.WriteValue(input.Value);
                        break;
                    case XmlNodeType.Comment:
                        output.WriteComment(input.Value);
                        break;
                    case XmlNodeType.EndElement:
                        output.WriteEndElement();
                        break;
                    case XmlNodeType.Whitespace:
                        output.WriteWhitespace(input.Value);
                        break;
                }
            }
        }

        #region Generate Xml

        /// <summary>
        /// Every element becomes a complex type. Attribute values become defaults. Repeated child
        /// names are listed once per occurrence, not merged.
        /// </summary>
        private static XmlSchemaElement BuildSchemaElement(XPathNavigator element)
        {
            XmlSchemaElement schemaElement = new XmlSchemaElement();
            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            schemaElement.Name = element.Name;
            schemaElement.SchemaType = complexType;

            XPathNodeIterator i = element.Select("@*");
            foreach (XPathNavigator n in i)
            {
                XmlSchemaAttribute schemaAtt = new XmlSchemaAttribute();
                schemaAtt.Name = n.Name;
                schemaAtt.DefaultValue = n.Value;
                complexType.Attributes.Add(schemaAtt);
            }

            i = element.SelectChildren(XPathNodeType.Element);
            if (i.Count > 0)
            {
                XmlSchemaSequence sequence = new XmlSchemaSequence();
                complexType.Particle = sequence;
                foreach (XPathNavigator n in i)
                {
                    sequence.Items.Add(BuildSchemaElement(n));
                }
            }
            return schemaElement;
        }

        /// <summary>
        /// Merges one more sample into an existing schema element. Matching attributes and children
        /// are updated by name. Children absent from this sample are removed, and new ones are
        /// appended.
        /// </summary>
        private static void UpdateElement(XPathNavigator element, XmlSchemaElement schemaElement)
        {
            XmlSchemaComplexType complexType = schemaElement.SchemaType as XmlSchemaComplexType;
            if (complexType == null) { complexType = new XmlSchemaComplexType(); }

            schemaElement.Name = element.Name;
            schemaElement.SchemaType = complexType;
            // element.Value is the concatenated text of all descendants, not only this element's
            // own text.
            schemaElement.DefaultValue = element.Value;

            XPathNavigator copy = element.Clone();
            if (copy.MoveToFirstAttribute())
            {
                do
                {
                    XmlSchemaAttribute schemaAttribute = null;
                    foreach (XmlSchemaAttribute attribute in complexType.Attributes)
                    {
                        if (attribute.Name == copy.Name)
                        {
                            schemaAttribute = attribute;
                            break;
                        }
                    }
                    if (schemaAttribute == null)
                    {
                        schemaAttribute = new XmlSchemaAttribute();
                        schemaAttribute.Name = copy.Name;
                        complexType.Attributes.Add(schemaAttribute);
                    }
                    schemaAttribute.DefaultValue = copy.Value;
                } while (copy.MoveToNextAttribute());
            }

            XPathNodeIterator i = element.SelectChildren(XPathNodeType.Element);
            if (i.Count > 0)
            {
                XmlSchemaSequence sequence = complexType.Particle as XmlSchemaSequence;
                if (sequence == null)
                {
                    sequence = new XmlSchemaSequence();
                    complexType.Particle = sequence;
                }

                // A snapshot of the existing items. Each match is taken out, so duplicate child
                // names pair with existing entries in order, and whatever is left was not seen in
                // this sample.
                List<XmlSchemaObject> oldSchemaObjects = new List<XmlSchemaObject>();
                foreach (XmlSchemaObject schemaObject in sequence.Items)
                {
                    oldSchemaObjects.Add(schemaObject);
                }

                foreach (XPathNavigator n in i)
                {
                    XmlSchemaElement newSchemaElement = null;
                    // The cast assumes every sequence item is an XmlSchemaElement. Remove is safe
                    // during this foreach only because the loop breaks right after it.
                    foreach (XmlSchemaElement schemaObj in oldSchemaObjects)
                    {
                        if (schemaObj.Name == n.Name)
                        {
                            oldSchemaObjects.Remove(schemaObj);
                            newSchemaElement = schemaObj;
                            break;
                        }
                    }
                    if (newSchemaElement == null)
                    {
                        newSchemaElement = BuildSchemaElement(n);
                        sequence.Items.Add(newSchemaElement);
                    }
                    else
                    {
                        UpdateElement(n, newSchemaElement);
                    }
                }

                // remove any element that was not processed 
                // i.e. those elements level elements that were not 
                // encountered in the input data while others were.
                foreach (XmlSchemaObject schemaObject in oldSchemaObjects)
                {
                    sequence.Items.Remove(schemaObject);
                }
            }
            else
            {
                // With no child elements, any existing sequence is dropped, so the element keeps
                // only attributes and a default value.
                complexType.Particle = null; // clear all sub elements
            }
        }
        #endregion

        #region GenerateXml
        /// <summary>
        /// Generates XML from the given schema data.
        /// </summary>
        /// <param name="reader">The reader with schema xml.</param>
        /// <param name="writer">The writer to put generated xml in.</param>
        public static void GenerateXml(XmlReader reader, XmlWriter writer)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }
            if (writer == null) { throw new ArgumentNullException("writer"); }
            // A null validation handler means schema read errors throw instead of being reported.
            XmlSchema schema = XmlSchema.Read(reader, null);
            WriteElements(schema.Items, writer);
        }

        /// <summary>
        /// Generates XML from the given schema data.
        /// </summary>
        /// <param name="schema">The schema object.</param>
        /// <param name="writer">The writer to put generated xml in.</param>
        public static void GenerateXml(XmlSchema schema, XmlWriter writer)
        {
            if (schema == null) { throw new ArgumentNullException("schema"); }
            if (writer == null) { throw new ArgumentNullException("writer"); }
            WriteElements(schema.Items, writer);
        }

        /// <summary>
        /// Generates xml from the given schema data.
        /// </summary>
        /// <param name="schema">The schema data.</param>
        /// <returns>xml string.</returns>
        public static string GenerateXml(XmlSchema schema)
        {
            if (schema == null) { throw new ArgumentNullException("schema"); }
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                GenerateXml(schema, writer);
                writer.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generates XML from the given schema data.
        /// </summary>
        /// <param name="reader">The schema data.</param>
        /// <returns>xml string.</returns>
        public static string GenerateXml(XmlReader reader)
        {
            if (reader == null) { throw new ArgumentNullException("reader"); }
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                GenerateXml(reader, writer);
                writer.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generates xml from the given schema data.
        /// </summary>
        /// <param name="schemaXml">The schema data.</param>
        /// <param name="writer">The writer to put generated xml in.</param>
        public static void GenerateXml(string schemaXml, XmlWriter writer)
        {
            if (schemaXml == null) { throw new ArgumentNullException("schemaXml"); }
            if (writer == null) { throw new ArgumentNullException("writer"); }
            using (StringReader reader1 = new StringReader(schemaXml))
            {
                using (XmlReader reader = XmlReader.Create(reader1))
                {
                    GenerateXml(reader, writer);
                }
            }
        }

        /// <summary>
        /// Generates xml from the given schema data.
        /// </summary>
        /// <param name="schemaXml">The schema data.</param>
        /// <returns>xml string.</returns>
        public static string GenerateXml(string schemaXml)
        {
            using (StringReader reader1 = new StringReader(schemaXml))
            {
                using (XmlReader reader = XmlReader.Create(reader1))
                {
                    return GenerateXml(reader);
                }
            }
        }

        /// <summary>
        /// Generates an xml document from the given Element data.
        /// </summary>
        /// <param name="element">The element data.</param>
        /// <param name="writer">The writer to put generated xml in.</param>
        public static void GenerateXml(XmlSchemaElement element, XmlWriter writer)
        {
            if (element == null) { throw new ArgumentNullException("element"); }
            if (writer == null) { throw new ArgumentNullException("writer"); }
            WriteElement(element, writer);
        }

        /// <summary>
        /// Generates an xml document and writes it to <paramref name="stream"/>
        /// </summary>
        /// <param name="element">Element info</param>
        /// <param name="stream">Stream to write generated xml</param>
        public static void GenerateXml(XmlSchemaElement element, Stream stream)
        {
            if (element == null) { throw new ArgumentNullException("element"); }
            if (stream == null) { throw new ArgumentNullException("stream"); }
            using (XmlWriter writer = XmlWriter.Create(stream))
            {
                GenerateXml(element, writer);
            }
        }

        /// <summary>
        /// Only top-level elements are written. Other schema items, such as named types, are
        /// skipped, so type references produce no content.
        /// </summary>
        private static void WriteElements(XmlSchemaObjectCollection items, XmlWriter writer)
        {
            foreach (XmlSchemaObject o in items)
            {
                XmlSchemaElement element = o as XmlSchemaElement;
                if (element != null)
                {
                    WriteElement(element, writer);
                }
            }
        }

        private static void WriteElement(XmlSchemaElement element, XmlWriter writer)
        {
            // QualifiedName is filled in only after the schema is compiled. For elements built in
            // code it may be empty, and then no namespace is written.
            writer.WriteStartElement(element.Name, element.QualifiedName.Namespace);
            XmlSchemaComplexType complexType = element.SchemaType as XmlSchemaComplexType;
            if (complexType != null)
            {
                foreach (XmlSchemaObject o in complexType.Attributes)
                {
                    XmlSchemaAttribute attribute = o as XmlSchemaAttribute;
                    if (attribute != null)
                    {
                        writer.WriteStartAttribute(attribute.Name, attribute.QualifiedName.Namespace);
                        writer.WriteString(attribute.DefaultValue);
                        writer.WriteEndAttribute();
                    }
                }
                // Only inline group particles are expanded. An element's default text is written
                // only when it has no child group.
                XmlSchemaGroupBase group = complexType.Particle as XmlSchemaGroupBase;
                if (group != null)
                {
                    WriteElements(group.Items, writer);
                }
                else
                {
                    if (!String.IsNullOrEmpty(element.DefaultValue))
                    {
                        writer.WriteString(element.DefaultValue);
                    }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(element.DefaultValue))
                {
                    writer.WriteString(element.DefaultValue);
                }
            }
            writer.WriteEndElement();
        }
        #endregion
    }
}
