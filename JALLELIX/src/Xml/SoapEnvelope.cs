/*
 * Builds and parses SOAP envelopes as text. A request holds a method element with named
 * parameters, a return message uses a method element ending in "Response", and an exception
 * becomes a soap:Fault body. Save writes the envelope through an XmlWriter, with the fault branch
 * taking precedence whenever returnEx is set. Read scans a reader for Envelope, then Body, then
 * takes the first element inside Body as the method and the elements after it as parameters. It
 * then builds an instance through the private constructor that copies the parsed collection.
 */
namespace JALLELIX.Xml
{
    using System;
    using System.Collections.Specialized;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Web.Services.Protocols;
    using System.Xml;

    public class SoapEnvelope
    {
        private readonly string methodName;
        private readonly string targetNamespace;
        private readonly bool isReturnMessage;
        /// <summary>
        /// When non-null, Save writes a Fault in the body instead of the method element and
        /// parameters.
        /// </summary>
        private readonly SoapException returnEx;

        /// <summary>Initializeds the <see cref="SoapEnvelope"/> class.</summary>
        public SoapEnvelope(string methodName, string targetNamespace, string returnValue) : this(methodName + "Response", targetNamespace, true)
        {
            // For methodName "Add" the element becomes "AddResponse", holding one parameter
            // "AddResult" with the given value.
            parameters.Add(methodName + "Result", returnValue);
        }

        public SoapEnvelope(string methodName, string targetNamespace) : this(methodName, targetNamespace, false)
        {

        }


        /// <summary>
        /// Exceptions that are not SoapException are wrapped as a Server fault whose message is the
        /// full ToString text. Method name and namespace stay null because the fault branch of Save
        /// does not use them.
        /// </summary>
        private SoapEnvelope(Exception e) : this(null, null, true)
        {
            returnEx = e as SoapException;
            if (returnEx == null)
            {
                returnEx = new SoapException(e.ToString(), SoapException.ServerFaultCode);
            }
        }

        /// <summary>
        /// Adding an existing key appends to it, so parameters[key] returns the values joined by
        /// commas, e.g. "1,2".
        /// </summary>
        private readonly NameValueCollection parameters = new NameValueCollection();

        private SoapEnvelope(string methodName, string targetNamespace, bool isReturnMessage)
        {
            this.methodName = methodName;
            this.targetNamespace = targetNamespace;
            this.isReturnMessage = isReturnMessage;
        }

        /// <summary>
        /// Used by Read to copy the parsed values into the new instance's own collection.
        /// </summary>
        private SoapEnvelope(string methodName, string targetNamespace, NameValueCollection parameters, bool isReturnMessage) : this(methodName, targetNamespace, isReturnMessage)
        {
            this.parameters.Add(parameters);
        }

        public string MethodName { get { return methodName; } }

        /// <summary>
        /// Gets the target namespace.
        /// </summary>
        /// <value>The target namespace.</value>
        public string TargetNamespace { get { return targetNamespace; } }

        /// <summary>
        /// Gets a value indicating whether this instance is return message.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is return message; otherwise, <c>false</c>.
        /// </value>
        public bool IsReturnMessage { get { return isReturnMessage; } }

        public static string CreateSoapExceptionEnvelope(Exception e)
        {
            return new SoapEnvelope(e).Save();
        }

        public NameValueCollection Parameters { get { return parameters; } }

        /// <summary>
        /// The StreamWriter is closed before ToArray so its buffered text reaches the stream;
        /// MemoryStream.ToArray still works after the stream is closed.
        /// </summary>
        public string Save()
        {
            string str = null;
            using (MemoryStream stream = new MemoryStream())
            {
                using (TextWriter writer = new StreamWriter(stream))
                {
                    Save(writer);
                    writer.Close();
                }
                str = Encoding.UTF8.GetString(stream.ToArray());
                stream.Close();
            }
            return str;
        }

        public void Save(TextWriter writer)
        {
            using (XmlWriter xml = XmlWriter.Create(writer))
            {
                // Written as a processing instruction so the declaration names utf-8 before the
                // root element.
                xml.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                // The xsi and xsd prefixes are declared on the root so they are in scope for the
                // whole document.
                xml.WriteStartElement("soap", "Envelope", @"http://schemas.xmlsoap.org/soap/envelope/");
                xml.WriteAttributeString("xmlns", "xsi", "", @"http://www.w3.org/2001/XMLSchema-instance");
                xml.WriteAttributeString("xmlns", "xsd", "", @"http://www.w3.org/2001/XMLSchema");
                xml.WriteStartElement("soap", "Body", null);


                if (returnEx != null)
                {
                    /* <soap:Fault>
                     *   <faultcode>soap:Server</faultcode> or client |versionMismatch| mustUnderstand
                     *   <faultstring xml:lang="hi-IN">हवाई अड्डे पर तूफान आया है</faultstring><!-- lang is optional --> 
                     *   <faultactor b:encodingStyle="http://schemas.xmlsoap.org/soap/actor/next" xmlns:b="http://schemas.xmlsoap.org/soap/envelope/">http://schemas.xmlsoap.org/soap/actor/next</faultactor><!-- optional -->
                     *   <detail/><!-- mandatory but may be emtpy -->
                     * </soap:Fault>
                     */
                    xml.WriteStartElement("soap", "Fault", null);
                    if (returnEx.Code != null) // must check bacause <f a="b"/> not allowed.
                    {
                        xml.WriteStartElement("faultcode");
                        // A namespaced code gets its own q0 declaration on faultcode, so text such
                        // as "q0:Server" resolves inside that element.
                        if (!String.IsNullOrEmpty(returnEx.Code.Namespace))
                        {
                            // namespace across all elements will be different, e.g. returnEx.Detail
                            xml.WriteAttributeString("xmlns", "q0", "", returnEx.Code.Namespace);
                            xml.WriteString("q0:" + returnEx.Code.Name);
                        }
                        else
                        {
                            xml.WriteString(returnEx.Code.Name);
                        }
                        xml.WriteEndElement();
                    }
                    xml.WriteStartElement("faultstring");
                    if (!String.IsNullOrEmpty(returnEx.Lang))
                    {
                        xml.WriteAttributeString("xml", "lang", "", returnEx.Lang);
                    }
                    xml.WriteString(returnEx.Message);
                    xml.WriteEndElement();
                    if (!String.IsNullOrEmpty(returnEx.Actor))
                    {
                        xml.WriteElementString("faultactor", returnEx.Actor);
                    }
                    // The detail element is written even when empty, e.g. "<detail />".
                    if (returnEx.Detail == null)
                    {
                        xml.WriteElementString("detail", null);
                    }
                    else
                    {
                        // Copies the detail node as it is; false means default attributes are not
                        // added.
                        xml.WriteNode(returnEx.Detail.CreateNavigator(), false);
                    }
                    xml.WriteEndElement();
                }
                else
                {
                    // The method element and each parameter element share targetNamespace. Values
                    // go through WriteRaw unescaped, so "<x>1</x>" appears as nested markup and a
                    // bare "&" must already be escaped by the caller.
                    xml.WriteStartElement(methodName, targetNamespace);
                    foreach (string key in parameters.Keys)
                    {
                        xml.WriteStartElement(key, targetNamespace);
                        xml.WriteRaw(parameters[key]);
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();// soap:Body
                xml.WriteEndElement();// soap:Envelope
            }
        }

        public static SoapEnvelope Read(string soapXmlData)
        {
            SoapEnvelope soapEnvelope = null;
            using (var reader = XmlReader.Create(new StringReader(soapXmlData)))
            {
                // Any exception from parsing propagates out, and the using block still disposes
                // the reader.
                soapEnvelope = Read(reader);
                reader.Close();
            }
            return soapEnvelope;
        }

        public static SoapEnvelope Read(XmlReader reader)
        {
            bool hasEnvelopeTag = false;
            bool hasBodyTag = false;
            string method = null;
            string script = null;
            bool reponse = false;
            NameValueCollection parameters = new NameValueCollection();

            while (reader.Read())
            {
                // Matched by local name only, so an Envelope in any namespace is accepted.
                if (reader.LocalName == "Envelope")
                {
                    hasEnvelopeTag = true;
                    if (!String.IsNullOrEmpty(reader.Prefix) && String.IsNullOrEmpty(reader.LookupNamespace(reader.Prefix)))
                    {
                        throw new Exception(reader.Prefix + " prefix namespace not found");
                    }
                }
                else if (hasEnvelopeTag && reader.LocalName == "Body")
                {
                    hasBodyTag = true;
                }
                else if (hasBodyTag && reader.NodeType == XmlNodeType.Element)
                {
                    // The first element inside Body is taken as the method, and its children are
                    // read as parameters afterwards.
                    if (method == null)
                    {
                        reponse = reader.LocalName.EndsWith("Response");
                        // Replace removes every "Response" in the name, e.g. "GetTimeResponse"
                        // gives "GetTime".
                        method = reponse ? reader.LocalName.Replace("Response", "") : reader.LocalName;
                        script = reader.LookupNamespace(reader.Prefix);
                        // Skips to the next Read, which moves onto the method element's first
                        // child.
                        continue;
                    }
                    else
                    {
                        // ReadOuterXml leaves the reader on the node after the element, so
                        // adjacent sibling elements are taken here. After whitespace or an end
                        // tag, the outer loop resumes scanning.
                        while (reader.NodeType == XmlNodeType.Element)
                        {
                            // In a response every child is stored under "Result", not under the
                            // "<method>Result" name the return constructor writes, and several
                            // children merge into one comma-joined value.
                            string key = reponse ? "Result" : reader.LocalName;
                            if (!String.IsNullOrEmpty(key))
                            {
                                string outXml = reader.ReadOuterXml();
                                // Keeps only the inner text between the first '>' and the last
                                // '<'. For example, "<a>x</a>" gives "x". A self-closing "<a/>"
                                // has its only '>' after its only '<', and is read as an empty
                                // value.
                                int startIndex = outXml.IndexOf('>');
                                int endIndex = outXml.LastIndexOf('<');
                                startIndex += 1;
                                string message = endIndex >= startIndex ? outXml.Substring(startIndex, endIndex - startIndex) : String.Empty;
                                parameters.Add(key, message);
                            }
                        }
                    }
                }
            }
            // The checks run only after the whole input is read. An empty Body passes them and
            // gives a null method name and an empty parameter list.
            if (!hasEnvelopeTag)
            {
                throw new Exception("Envelope tag not found");
            }
            if (!hasBodyTag)
            {
                throw new Exception("Body tag not found");
            }
            // The response flag found above becomes IsReturnMessage, and the namespace of the
            // method element becomes TargetNamespace.
            return new SoapEnvelope(method, script, parameters, reponse);
        }



    }
}
