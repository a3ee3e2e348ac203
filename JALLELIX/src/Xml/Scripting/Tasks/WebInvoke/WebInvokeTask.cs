/*
 * Sends one web request built by script tasks, parses the reply as XML, and either returns it or
 * writes it into the scope's data. Execute calls GetRequest, which runs the Request tasks for the
 * payload, picks GET or POST, and sets credentials, content type, timeout, headers and the body.
 * It then calls GetResponse, which reads the whole reply into an XmlDocument and, for SOAP,
 * narrows it to the Body payload. String settings marked VariableSpec, and header values, pass
 * through scope.FinalValue at run time. XmlParse and XmlCompile keep the settings as attributes,
 * with Headers and Request as child elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;

namespace JALLELIX.Xml.Scripting.Tasks.WebInvoke
{
    /// <summary>
    /// Represents a task that can invoke Web services.
    /// </summary>
    [Designer("JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.WebInvoke.WebInvokeBox,JALLELIX.Windows.Forms")]
    public class WebInvokeTask : ITask
    {
        /// <summary>
        /// Project handed to the Request task collection when that collection is first created.
        /// </summary>
        Project project;
        string url;
        InvokeType invokeType = InvokeType.Soap;
        HeaderCollection headers;
        string userName;
        string password;
        /// <summary>
        /// When true, SetRequestParameters gives an HttpWebRequest a certificate callback that
        /// accepts every server certificate.
        /// </summary>
        bool neglectCertificateError;
        TaskCollection request;
        string responseNode;
        string responseInto;
        /// <summary>
        /// When true, the ResponseInto node's content is emptied before the response is appended.
        /// </summary>
        bool clearInto;
        bool enableDecompression;
        /// <summary>
        /// UTF-8 without a byte order mark by default; used to decode the response, to write
        /// request bodies, in the content type and, by WebName, in the serialized XML.
        /// </summary>
        Encoding encoding = new UTF8Encoding(false);
        /// <summary>
        /// When true, the content type is sent as the bare media type instead of going through
        /// ContentType.Compose with the encoding.
        /// </summary>
        bool excludeEncoding;
        /// <summary>
        /// In seconds; zero or a negative value leaves the request's own default timeout in place.
        /// </summary>
        int timeout;
        string targetNamespace;

        /// <summary>
        /// Initializes a new instance of WebInvokeTask class with the given Project object.
        /// </summary>
        /// <param name="project">The Project object.</param>
        public WebInvokeTask(Project project)
        {
            this.project = project;
        }

        /// <summary>
        /// Gets or sets the URL that will be invoked.
        /// </summary>
        [VariableSpec]
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        /// <summary>
        /// Gets or sets the invocation mechanism to be used.
        /// </summary>
        public InvokeType InvokeType
        {
            get
            {
                return this.invokeType;
            }
            set
            {
                this.invokeType = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding to be used for transfers.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return this.encoding;
            }
            set
            {
                this.encoding = value;
            }
        }
        

        /// <summary>
        /// Gets the request headers for the WebRequest.
        /// </summary>
        public HeaderCollection Headers
        {
            get
            {
                if (headers == null)
                {
                    headers = new HeaderCollection("Headers");
                }
                return headers;
            }
        }

        /// <summary>
        /// Gets or sets the user name for authentication.
        /// </summary>
        [VariableSpec]
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Gets or sets the password for authentication.
        /// </summary>
        [VariableSpec]
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }        

        /// <summary>
        /// Gets or sets whether the WebInvoker should neglect certificate errors.
        /// </summary>
        public bool NeglectCertificateError
        {
            get
            {
                return neglectCertificateError;
            }
            set
            {
                neglectCertificateError = value;
            }
        }

        /// <summary>
        /// Gets the task that's going to create the request.
        /// </summary>
        public TaskCollection Request
        {
            get
            {
                if (request == null)
                {
                    request = new TaskCollection("Request", project);
                }
                return request;
            }
        }

        /// <summary>
        /// Gets or sets the XPath query for the response.
        /// </summary>
        [VariableSpec]
        public string ResponseNode
        {
            get
            {
                return responseNode;
            }
            set
            {
                responseNode = value;
            }
        }

        /// <summary>
        /// Gets or sets the XPath query for the data that will contain the response.
        /// </summary>
        [VariableSpec]
        public string ResponseInto
        {
            get
            {
                return responseInto;
            }
            set
            {
                responseInto = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the web invoker should clear the output before writing to it.
        /// </summary>
        public bool ClearInto
        {
            get
            {
                return clearInto;
            }
            set
            {
                clearInto = value;
            }
        }

        /// <summary>
        /// Gets or sets the consent for using the HTTP Gzip encoding.
        /// </summary>
        public bool EnableDecompression
        {
            get
            {
                return enableDecompression;
            }
            set
            {
                enableDecompression = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the request content should exclude the encoding.
        /// </summary>
        public bool ExcludeEncoding
        {
            get
            {
                return excludeEncoding;
            }
            set
            {
                excludeEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeout for the request in seconds.
        /// </summary>
        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }

        /// <summary>
        /// Gets or sets an optional target namespace for the SOAP request.
        /// </summary>
        public string TargetNamespace
        {
            get
            {
                return targetNamespace;
            }
            set
            {
                targetNamespace = value;
            }
        }
        /// <summary>
        /// Executes the task within the re-enterant scope given.
        /// </summary>
        public object Execute(Scope scope)
        {
            // The request, body included, is fully built before GetResponse sends it and waits for
            // the reply.
            WebRequest request = GetRequest(scope);
            XPathNavigator response = GetResponse(scope, request);
            // Without ResponseInto the result itself is returned, and its shape depends on what
            // was found: a navigator, a string or an iterator.
            if(string.IsNullOrEmpty(this.responseInto))
            {
                if(string.IsNullOrEmpty(this.responseNode))
                {
                    // An element with children comes back as a navigator; a leaf comes back as its
                    // text string.
                    if (response.HasChildren)
                        return response;
                    return response.Value;
                }
                string xpath = scope.FinalValue(this.responseNode).ToString();
                XPathNodeIterator iter = response.Select(xpath);
                // ResponseNode "//Result" matching one node returns that node or its text; zero or
                // several matches return the iterator itself, which the caller can enumerate.
                if (iter.Count == 1)
                {
                    iter.MoveNext();
                    if (iter.Current.HasChildren)
                        return iter.Current;
                    return iter.Current.Value;
                }
                return iter;
            }
            // With ResponseInto the response is appended under the node it selects in the scope's
            // data, and the task returns true.
            string intoXPath = scope.FinalValue(this.responseInto).ToString();
            XPathNavigator node = scope.DataNode.SelectSingleNode(intoXPath, scope.NamespaceManager);
            if(this.clearInto)
            {
                node.InnerXml = "";
            }
            // Content written to this writer becomes new children of the node; it is committed
            // when the writer is closed at the end of Execute.
            XmlWriter writer = node.AppendChild();
            if (string.IsNullOrEmpty(this.responseNode))
            {
                // Write full sub tree
                response.WriteSubtree(writer);
            }
            else
            {
                string xpath = scope.FinalValue(this.responseNode).ToString();
                XPathNodeIterator iter = response.Select(xpath);
                if(iter.Count == 1)
                {
                    iter.MoveNext();
                    // A leaf's text goes through WriteRaw, so any markup characters in it are
                    // inserted as markup rather than escaped.
                    if (iter.Current.HasChildren)
                        iter.Current.WriteSubtree(writer);
                    else
                        writer.WriteRaw(iter.Current.Value);
                }
                else
                {
                    // Several matches are appended one after another as sibling subtrees; no match
                    // appends nothing.
                    foreach (XPathNavigator item in iter)
                    {
                        item.WriteSubtree(writer);
                    }
                }
            }
            writer.Close();
            return true;
        }

        /// <summary>
        /// Runs the Request tasks, builds the URL, configures the request, and for POST-style calls
        /// writes the body before returning.
        /// </summary>
        WebRequest GetRequest(Scope scope)
        {
            // The Request tasks run in the caller's own scope; their result is the payload and may
            // be a navigator, an iterator, any other object, or null for no payload.
            object requestValue = this.Request.Run(scope);
            string url = scope.FinalValue(this.url).ToString();
            if(this.invokeType == InvokeType.Get && requestValue != null)
            {
                // With GET the payload becomes the query string as is; an iterator of two nodes
                // holding "a=1" and "b=2" gives url + "?a=1&b=2".
                url += "?" + GetSimpleRequestString(requestValue);
            }
            // WebRequest.Create picks the request class by URL scheme, so the HTTP-only settings
            // below apply only when an HttpWebRequest comes back.
            WebRequest response = WebRequest.Create(url);
            // Credentials, content type and headers are set here, before GetRequestStream, because
            // request properties can no longer be changed once the request stream has been opened.
            SetRequestParameters(scope, response);
            WriteRequestHeaders(scope, response);
            if (this.invokeType == InvokeType.Get)
            {
                response.Method = "GET";
            }
            else
            {
                // Post, Soap and Soap12 all use POST; a null payload sends a POST with no body.
                response.Method = "POST";
                if (requestValue != null)
                {
                    Stream requestStream = response.GetRequestStream();
                    if (this.invokeType == InvokeType.Post)
                    {
                        WritePOSTRequest(requestValue, requestStream);
                    }
                    else
                    {
                        WriteSOAPRequest(requestValue, requestStream);
                    }
                    // Closing the stream ends the body; with buffering on and chunking off it is
                    // sent in one piece with a known length.
                    requestStream.Close();
                }
            }
            return response;           
        }

        /// <summary>
        /// Sends the request, loads the reply as XML and, for SOAP, returns a navigator on the
        /// first node inside the Body rather than on the document.
        /// </summary>
        XPathNavigator GetResponse(Scope scope, WebRequest request)
        {
            XPathNavigator response;
            // For HTTP an error status surfaces here as a WebException from GetResponse, before
            // any XML parsing.
            using (WebResponse webResponse = request.GetResponse())
            {
                using (Stream responseStream = webResponse.GetResponseStream())
                {
                    // The body is decoded with the Encoding property; StreamReader switches only
                    // when the body starts with a byte order mark.
                    using (StreamReader responseReader = new StreamReader(responseStream, this.Encoding))
                    {
                        string content = responseReader.ReadToEnd();
                        XmlDocument document = new XmlDocument();
                        // With no resolver, external DTDs and entities named in the reply are not
                        // fetched.
                        document.XmlResolver = null;
                        try
                        {
                            document.LoadXml(content);
                            response = document.CreateNavigator();
                        }
                        catch(XmlException xmlEx)
                        {
                            // A body that is not well-formed XML is rethrown as a WebException
                            // carrying the raw text, with the XmlException as inner exception.
                            throw new WebException("Exception occured while processing response. Contents is :\n" + content, xmlEx);
                        }
                    }
                }
            }
            // Fix for XmlNamespaces being added automatically
            if(this.invokeType == InvokeType.Soap || this.invokeType == InvokeType.Soap12)
            {
                // The Body element is matched by local name, so both SOAP 1.1 and SOAP 1.2
                // envelopes work; the first child node under it becomes the response.
                response = response.SelectSingleNode(@"child::node()/child::*[local-name()='Body']/child::node()");
                // With a target namespace the payload is rebuilt by WriteSubTree with an empty
                // namespace and swapped in by ReplaceSelf, so its elements come back without that
                // namespace.
                if (!string.IsNullOrEmpty(this.targetNamespace))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // Fragment level with no declaration, since the text replaces one element
                    // inside the existing document.
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    settings.OmitXmlDeclaration = true;
                    StringBuilder builder = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(builder, settings);                    
                    WriteSubTree(writer, response, "");
                    writer.Flush();
                    response.ReplaceSelf(builder.ToString());
                }
            }
            return response;
        }

        /// <summary>
        /// Wraps the payload in a SOAP envelope and Body and writes it to the request stream.
        /// </summary>
        void WriteSOAPRequest(object requestValue, Stream requestStream)
        {
            XmlWriter wr = GetWriterForSoap(requestStream, 1024);
            string nsUri;
            // Only InvokeType.Soap uses the SOAP 1.1 envelope namespace; any other type that
            // reaches here uses the SOAP 1.2 one.
            if (this.invokeType == InvokeType.Soap) nsUri = "http://schemas.xmlsoap.org/soap/envelope/";
            else nsUri = "http://www.w3.org/2003/05/soap-envelope";
            // The declaration written here names the encoding of the underlying StreamWriter.
            wr.WriteStartDocument();
            wr.WriteStartElement("soap", "Envelope", nsUri);
            // The xsi, xsd and soap prefixes are declared on the envelope so nested payload
            // elements can use them.
            wr.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            wr.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            wr.WriteAttributeString("xmlns", "soap", null, nsUri);
            wr.WriteStartElement("soap", "Body", nsUri);

            // The payload is a single node, a node set, or any other object, handled in that
            // order.
            XPathNavigator primitive = requestValue as XPathNavigator;
            XPathNodeIterator iterator = requestValue as XPathNodeIterator;
            
            if (primitive != null)
            {
                if (!string.IsNullOrEmpty(this.targetNamespace))
                {
                    // Every payload element is rewritten into the target namespace; attributes
                    // keep their own.
                    WriteSubTree(wr, primitive, this.targetNamespace);
                }
                else
                {
                    primitive.WriteSubtree(wr);
                }
            }
            else if(iterator != null)
            {
                foreach (XPathNavigator item in (XPathNodeIterator)requestValue)
                {
                    if (!string.IsNullOrEmpty(this.targetNamespace))
                    {
                        WriteSubTree(wr, item, this.targetNamespace);
                    }
                    else
                    {
                        item.WriteSubtree(wr);
                    }
                }
            }
            else
            {
                // Any other value is written raw, so a string payload must already be serialized
                // XML; "<Add><a>1</a></Add>" goes into the Body verbatim.
                wr.WriteRaw(requestValue.ToString());
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            // Body and Envelope are closed and flushed but the writer is not closed; GetRequest
            // closes the underlying stream.
            wr.Flush();
        }

        /// <summary>
        /// Writes the payload as form text: only text values, never markup.
        /// </summary>
        void WritePOSTRequest(object requestValue, Stream requestStream)
        {
            StreamWriter wr = GetWriter(requestStream, 1024);
            if(requestValue is XPathNavigator)
            {
                // A navigator's Value is the joined text of all its descendants.
                wr.Write(((XPathNavigator)requestValue).Value);
            }
            else if(requestValue is XPathNodeIterator)
            {
                // Node values are written back to back with no separator, unlike the GET query,
                // which joins them with "&".
                foreach (XPathNavigator item in (XPathNodeIterator)requestValue)
                {
                    wr.Write(item.Value);
                }
            }
            else
            {
                wr.Write(requestValue);
            }
            wr.Flush();
        }

        /// <summary>
        /// Copies an element tree, putting each element into ns while attributes keep their own
        /// prefix and namespace. Only element children are walked: an element that has any is
        /// written from them alone, so its own text, comments and processing instructions are left
        /// out; a leaf element gets its text.
        /// </summary>
        void WriteSubTree(System.Xml.XmlWriter writer, System.Xml.XPath.XPathNavigator node,
            string ns)
        {
            writer.WriteStartElement(node.LocalName, ns);
            // Write attributes
            XPathNavigator attr = node.Clone();
            if (attr.MoveToFirstAttribute())
            {
                do
                {
                    writer.WriteAttributeString(attr.Prefix, attr.LocalName, attr.NamespaceURI, attr.Value);
                } while (attr.MoveToNextAttribute());
            }
            if (node.SelectChildren(XPathNodeType.Element).Count > 0)
            {
                // Write child nodes
                foreach (XPathNavigator child in
                    node.SelectChildren(XPathNodeType.Element))
                {
                    WriteSubTree(writer, child, ns);
                }
            }
            else if (node.Value != null)
            {
                // WriteValue escapes the text, unlike the WriteRaw used in Execute.
                writer.WriteValue(node.Value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Applies credentials, certificate handling, HTTP transfer options, content type and
        /// timeout to a new request.
        /// </summary>
        void SetRequestParameters(Scope scope,WebRequest request)
        {
            // Both raw values must be non-empty; they are resolved through FinalValue only after
            // this check. Otherwise the process's default credentials are used.
            if (!string.IsNullOrEmpty(userName) &&
                !string.IsNullOrEmpty(password))
            {
                string tUserName = scope.FinalValue(userName).ToString();
                string tPassword = scope.FinalValue(password).ToString();
                request.Credentials = new NetworkCredential(tUserName, tPassword);
            }
            else
            {
                request.UseDefaultCredentials = true;
            }
            if(this.neglectCertificateError)
            {
                HttpWebRequest certRequest = request as HttpWebRequest;
                if (certRequest != null)
                {
                    // The callback is set on this request alone, not process-wide, and returns
                    // true for any certificate, chain and policy errors.
                    certRequest.ServerCertificateValidationCallback =
                        (sender, certificate, chain, sslPolicyErrors) => { return true; };
                }
            }
            HttpWebRequest httpWr = request as HttpWebRequest;
            if(httpWr != null)
            {
                // Only GZip is enabled; deflate responses are not decompressed automatically.
                httpWr.AutomaticDecompression = enableDecompression ? DecompressionMethods.GZip : DecompressionMethods.None;
                httpWr.AllowWriteStreamBuffering = true;
                httpWr.SendChunked = false;
            }
            // Post sends a form content type; every other type, Get included, falls to the SOAP
            // branch: text/xml for Soap and application/soap+xml for the rest.
            if(this.invokeType == InvokeType.Post)
            {
                if (this.excludeEncoding)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                }
                else
                {
                    request.ContentType = ContentType.Compose("application/x-www-form-urlencoded",
                        this.encoding);
                }
            }
            else
            {
                if (this.excludeEncoding)
                {
                    request.ContentType = this.invokeType == InvokeType.Soap ? "text/xml" : "application/soap+xml";
                }
                else
                {
                    request.ContentType = ContentType.Compose(
                        this.invokeType == InvokeType.Soap ? "text/xml" : "application/soap+xml",
                        this.encoding);
                }
            }
            // Timeout 30 becomes 30000 ms on the request.
            if (this.timeout > 0)
                // In milliseconds
                request.Timeout = this.timeout * 1000;
        }

        /// <summary>
        /// Adds each configured header after resolving its value through FinalValue; a value that
        /// resolves to a node or node set is rejected with ArgumentException.
        /// </summary>
        void WriteRequestHeaders(Scope scope, WebRequest request)
        {
            foreach (Header item in this.Headers)
            {
                object value = scope.FinalValue(item.Value);
                if(value is XPathNavigator || value is XPathNodeIterator)
                    throw new ArgumentException("Header Value must return a string value");
                request.Headers.Add(item.Key, value.ToString());
            }
        }

        XmlWriter GetWriterForSoap(Stream stream, int bufferSize)
        {
            // The XmlTextWriter writes through the StreamWriter, so the SOAP body uses the task's
            // Encoding.
            return new XmlTextWriter(GetWriter(stream, bufferSize));            
        }

        StreamWriter GetWriter(Stream stream, int bufferSize)
        {
            // Buffer sizes below 512 are raised to 512; both callers pass 1024.
            if (bufferSize < 512)
                bufferSize = 512;
            return new StreamWriter(stream, this.encoding, bufferSize);
        }

        /// <summary>
        /// Turns the payload into query string text: a node gives its text value, a node set gives
        /// its values joined by "&amp;", and anything else gives ToString.
        /// </summary>
        string GetSimpleRequestString(object value)
        {
            if(value is XPathNavigator)
            {
                return ((XPathNavigator)value).Value;
            }
            if(value is XPathNodeIterator)
            {
                StringBuilder builder = new StringBuilder();
                foreach (XPathNavigator item in (XPathNodeIterator)value)
                {
                    builder.Append(item.Value);
                    // Values "a" and "b" build "a&b&"; the trailing "&" is then removed, giving
                    // "a&b".
                    builder.Append("&");
                }
                // Remove last '&'
                if (builder.Length > 0)
                    builder.Remove(builder.Length - 1, 1);
                return builder.ToString();
            }
            return value.ToString();
        }

        /// <summary>
        /// Populates the object's data using the data in the given XpathNavigator
        /// </summary>
        public void XmlParse(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            if(xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            XmlCoreParse(xmlNavigator);
        }

        /// <summary>
        /// Writes the object's data to the given XmlWriter with
        /// the given option settings.
        /// </summary>
        public void XmlCompile(System.Xml.XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("WebInvoke");
            XmlCoreCompile(writer, options);
            writer.WriteEndElement();
        }

        protected void XmlCoreParse(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            // Missing string attributes read as empty strings, which the run-time checks treat as
            // not set.
            url = xmlNavigator.GetAttribute("Url", "");
            responseInto = xmlNavigator.GetAttribute("ResponseInto", "");
            responseNode = xmlNavigator.GetAttribute("ResponseNode", "");
            userName = xmlNavigator.GetAttribute("UserName", "");
            password = xmlNavigator.GetAttribute("Password", "");
            targetNamespace = xmlNavigator.GetAttribute("TargetNamespace", "");
            string invokeTypeValue = xmlNavigator.GetAttribute("InvokeType", "");
            string neglectValue = xmlNavigator.GetAttribute("NeglectCertificateError", "");
            string gzipValue = xmlNavigator.GetAttribute("EnableDecompression", "");
            string encodingValue = xmlNavigator.GetAttribute("Encoding", "");
            string excludeEncodingValue = xmlNavigator.GetAttribute("ExcludeEncoding", "");
            string timeoutValue = xmlNavigator.GetAttribute("Timeout", "");
            string clearIntoNodeValue = xmlNavigator.GetAttribute("ClearInto", "");
            // Optional attributes that are empty or missing leave the current value unchanged.
            if (!string.IsNullOrEmpty(invokeTypeValue))
            {
                this.InvokeType = (InvokeType)Enum.Parse(typeof(InvokeType), invokeTypeValue);
            }
            if (!string.IsNullOrEmpty(neglectValue))
            {
                // Any value but "false", in any case, counts as true, so "no" sets the flag;
                // ExcludeEncoding and ClearInto use bool.Parse instead, which throws on anything
                // but "true" or "false".
                this.neglectCertificateError = !string.Equals(neglectValue, bool.FalseString, StringComparison.OrdinalIgnoreCase);
            }
            if (!string.IsNullOrEmpty(gzipValue))
            {
                this.enableDecompression = !string.Equals(gzipValue, bool.FalseString, StringComparison.OrdinalIgnoreCase);
            }
            if (!string.IsNullOrEmpty(encodingValue))
            {
                // The name is resolved by Encoding.GetEncoding, which throws for unknown names;
                // WebName values written by XmlCoreCompile read back here.
                Encoding = Encoding.GetEncoding(encodingValue);
            }
            if (!string.IsNullOrEmpty(excludeEncodingValue))
            {
                this.excludeEncoding = bool.Parse(excludeEncodingValue);
            }
            if(!string.IsNullOrEmpty(timeoutValue))
            {
                // Parsed with the current culture; a non-numeric value throws FormatException.
                this.timeout = int.Parse(timeoutValue);
            }
            if(!string.IsNullOrEmpty(clearIntoNodeValue))
            {
                this.clearInto = bool.Parse(clearIntoNodeValue);
            }
            // Headers and Request are found by element name, so their order in the XML does not
            // matter.
            XPathNavigator headers = xmlNavigator.SelectSingleNode("Headers");
            if (headers != null)
            {
                this.Headers.XmlParse(headers);
            }
            XPathNavigator request = xmlNavigator.SelectSingleNode("Request");
            if (request != null)
            {
                this.Request.XmlParse(request);
            }
        }

        /// <summary>
        /// Writes every setting as an attribute whatever the options, then the Request and Headers
        /// children; null strings come out as empty attributes, which parse back as not set.
        /// </summary>
        protected void XmlCoreCompile(System.Xml.XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            writer.WriteAttributeString("Url", url);
            writer.WriteAttributeString("InvokeType", this.invokeType.ToString());
            writer.WriteAttributeString("NeglectCertificateError", this.neglectCertificateError.ToString());
            writer.WriteAttributeString("EnableDecompression", this.enableDecompression.ToString());
            writer.WriteAttributeString("ResponseInto", this.responseInto);
            // The WebName, for example "utf-8", is the form that XmlCoreParse passes to
            // Encoding.GetEncoding.
            writer.WriteAttributeString("Encoding", encoding.WebName);
            writer.WriteAttributeString("ResponseNode", responseNode);
            writer.WriteAttributeString("UserName", userName);
            writer.WriteAttributeString("Password", password);
            writer.WriteAttributeString("TargetNamespace", this.targetNamespace);
            writer.WriteAttributeString("ExcludeEncoding", this.excludeEncoding.ToString());
            writer.WriteAttributeString("Timeout", this.timeout.ToString(CultureInfo.InstalledUICulture));
            writer.WriteAttributeString("ClearInto", this.clearInto.ToString());
            this.Request.XmlCompile(writer, options);
            this.Headers.XmlCompile(writer, options);
        }            
    }
}
