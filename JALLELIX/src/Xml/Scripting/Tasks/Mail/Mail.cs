using System;
using System.Net.Mail;
using System.Xml.XPath;
using System.Xml;
using System.ComponentModel.Design;
using System.Globalization;
using System.Net;

namespace JALLELIX.Xml.Scripting.Tasks.Mail
{
    /// <summary>
    /// Represents a collection of mail attachments.
    /// </summary>
    public class MailAttachmentCollection : XmlCollection<MailAttachment>
    {
        /// <summary>
        /// Initializes a new instance of MailAttachmentCollection class.
        /// </summary>
        public MailAttachmentCollection(string xmlNodeName) : base(xmlNodeName)
        { }

        /// <summary>
        /// Creates a collection of Attachments.
        /// </summary>
        public void FillAttachmentCollection(AttachmentCollection list)
        {
            // Each item opens its file through ToAttachment. If one path is invalid, the items
            // added before it stay in the list.
            foreach (MailAttachment item in this)
            {
                list.Add(item.ToAttachment());
            }
        }
    }

    /// <summary>
    /// Represents an attachment for MailMessage.
    /// </summary>
    public class MailAttachment : IXmlSerializable
    {
        string xmlNodeName;
        string path;
        string name;

        /// <summary>
        /// Initializes a new instance of MailAttachment class.
        /// </summary>
        public MailAttachment()
        {
            xmlNodeName = "Attachment";
        }
        /// <summary>
        /// Gets or sets the file path of the file.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the attachment.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        #region IXmlSerializable Members

        /// <summary>
        /// Parses the data from an XPathNavigator.
        /// </summary>
        public void XmlParse(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            // The element name is kept so that XmlCompile writes the same element name back. The
            // element's whole text content is taken as the path.
            this.xmlNodeName = xmlNavigator.LocalName;
            name = xmlNavigator.GetAttribute("Name", "");
            path = xmlNavigator.Value;
        }

        /// <summary>
        /// Compiles the data to an XmlWriter
        /// </summary>
        public void XmlCompile(System.Xml.XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement(xmlNodeName);
            // A name read from XML is never null, because a missing attribute gives an empty
            // string. Such a name is written back as an empty attribute.
            if (name != null)
            {
                writer.WriteAttributeString("Name", name);
            }
            writer.WriteString(path);
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Create a new attachment.
        /// </summary>
        public Attachment ToAttachment()
        {
            // An attachment needs a file path. The Attachment constructor opens that file, so a
            // missing file fails here, before anything is sent.
            if(string.IsNullOrEmpty(this.path))
                throw new ArgumentNullException("Path");
            Attachment attachment = new Attachment(this.path);
            // An empty name keeps the name that Attachment derives from the file path.
            if (!string.IsNullOrEmpty(this.name))
            {
                attachment.Name = this.name;
            }
            return attachment;
        }
    }
    /// <summary>
    /// Represents a task that can send a mail using an SmtpClient.
    /// </summary>
    public class MailTask : ITask
    {
        Project project;
        string host;
        int port;
        string user;
        string password;
        bool enablessl;
        string from;
        string to;
        string cc;
        string bcc;
        ValueBasedTask subject;
        TaskCollection body;
        bool ishtml;
        MailAttachmentCollection attachments;

        /// <summary>
        /// Initializes a new instance of MailTask class.
        /// </summary>
        public MailTask(Project project)
        {
            this.project = project;
        }

        /// <summary>
        /// Gets or sets the host name.
        /// </summary>
        public string Host
        {
            get
            {
                return host;
            }

            set
            {
                host = value;
            }
        }

        /// <summary>
        /// Gets or sets the port that the connection is going to be established on.
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }

            set
            {
                port = value;
            }
        }

        /// <summary>
        /// Gets or sets the user name for the host.
        /// </summary>
        public string User
        {
            get
            {
                return user;
            }

            set
            {
                user = value;
            }
        }

        /// <summary>
        /// Gets or sets the password for the host.
        /// </summary>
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
        /// Gets or sets whether the connection should be encrypted over SSL.
        /// </summary>
        public bool EnableSsl
        {
            get
            {
                return enablessl;
            }

            set
            {
                enablessl = value;
            }
        }

        /// <summary>
        /// Gets or sets the email address of the sender.
        /// </summary>
        public string From
        {
            get
            {
                return from;
            }

            set
            {
                from = value;
            }
        }

        /// <summary>
        /// Gets or sets the semi-colon seperated list of receiver addresses.
        /// </summary>
        public string To
        {
            get
            {
                return to;
            }

            set
            {
                to = value;
            }
        }

        /// <summary>
        /// Gets or sets the semi-colon seperated list of CC addresses.
        /// </summary>
        public string Cc
        {
            get
            {
                return cc;
            }

            set
            {
                cc = value;
            }
        }

        /// <summary>
        /// Gets or sets the semi-colon seperated list of BCC addresses.
        /// </summary>
        public string Bcc
        {
            get
            {
                return bcc;
            }

            set
            {
                bcc = value;
            }
        }

        /// <summary>
        /// Gets the task that creates the subject.
        /// </summary>
        public ValueBasedTask Subject
        {
            get
            {
                if(subject == null)
                {
                    subject = new ValueBasedTask("Subject", project);
                }
                return subject;
            }
        }

        /// <summary>
        /// Gets the tasks that construct the body.
        /// </summary>
        public TaskCollection Body
        {
            get
            {
                if(body == null)
                {
                    body = new TaskCollection("Body", project);
                }
                return body;
            }
        }

        /// <summary>
        /// Gets or sets whether the body is HTML.
        /// </summary>
        public bool IsHtml
        {
            get
            {
                return ishtml;
            }

            set
            {
                ishtml = value;
            }
        }

        /// <summary>
        /// Gets the attachments for the email.
        /// </summary>
        public MailAttachmentCollection Attachments
        {
            get
            {
                if(attachments == null)
                {
                    attachments = new MailAttachmentCollection("Attachments");
                }
                return attachments;
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Writes the data in the object to the given XmlWriter using
        /// the given XmlSerializationOptions.
        /// </summary>
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if(writer == null)
                throw new ArgumentNullException("writer");
            writer.WriteStartElement("Mail");
            writer.WriteAttributeString("Host", this.host);
            if (!string.IsNullOrEmpty(this.user))
            {
                writer.WriteAttributeString("User", this.user);
            }
            if (!string.IsNullOrEmpty(this.password))
            {
                writer.WriteAttributeString("Password", this.password);
            }
            if(this.port != 0)
            {
                // The port attribute is written in lower case, to match the name XmlParse reads.
                // The invariant culture keeps the digits free of locale formatting.
                writer.WriteAttributeString("port", this.port.ToString(CultureInfo.InvariantCulture ));
            }
            if(this.enablessl)
            {
                writer.WriteAttributeString("EnableSsl", bool.TrueString);
            }
            if(this.ishtml)
            {
                writer.WriteAttributeString("IsHTML", bool.TrueString);
            }
            writer.WriteAttributeString("From", this.from);
            writer.WriteAttributeString("To", this.to);
            if (!string.IsNullOrEmpty(this.cc))
            {
                writer.WriteAttributeString("Cc", this.cc);
            }
            if (!string.IsNullOrEmpty(this.bcc))
            {
                writer.WriteAttributeString("Bcc", this.bcc);
            }
            // Subject and Body are written as child elements after all attributes, because an
            // XmlWriter cannot add attributes once content has started.
            this.Subject.XmlCompile(writer, options);
            this.Body.XmlCompile(writer, options);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the data from the given XPathNavigator and populates
        /// the object accordingly.
        /// </summary>
        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if(xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            // GetAttribute returns an empty string for a missing attribute. The optional fields
            // therefore end up empty, never null, and XmlCompile skips them again.
            this.host = xmlNavigator.GetAttribute("Host", "");
            this.user = xmlNavigator.GetAttribute("User", "");
            this.password = xmlNavigator.GetAttribute("Password", "");
            // TryParse sets the out field to its default on failure. An invalid port becomes 0 and
            // an invalid flag becomes false, without any error.
            int.TryParse(xmlNavigator.GetAttribute("port", ""), out this.port);
            bool.TryParse(xmlNavigator.GetAttribute("EnableSsl", ""), out this.enablessl);
            this.from = xmlNavigator.GetAttribute("From", "");
            this.to = xmlNavigator.GetAttribute("To", "");
            this.cc = xmlNavigator.GetAttribute("Cc", "");
            this.bcc = xmlNavigator.GetAttribute("Bcc", "");
            bool.TryParse(xmlNavigator.GetAttribute("IsHTML", ""), out this.ishtml);
            XPathNavigator subject = xmlNavigator.SelectSingleNode("Subject");
            if (subject != null)
            {
                this.Subject.XmlParse(subject);
            }
            XPathNavigator body = xmlNavigator.SelectSingleNode("Body");
            if (body != null)
            {
                this.Body.XmlParse(body);
            }
        }

        #endregion

        #region ITask Members

        /// <summary>
        /// Executes the task within the given Scope object.
        /// </summary>
        object ITask.Execute(Scope scope)
        {
            if(scope == null)
                throw new ArgumentNullException("scope");
            if(string.IsNullOrEmpty(this.host))
                throw new ArgumentNullException("Host");
            if (string.IsNullOrEmpty(this.from))
                throw new ArgumentNullException("From");

            // Host and the other fields hold expressions resolved through the scope at send time.
            // They are not used as literal values.
            SmtpClient client = new SmtpClient(scope.FinalValue(this.host).ToString());
            // Port 0 means unset, and the SmtpClient default is kept. XmlParse also leaves 0 when
            // the attribute is missing or not a number.
            if (this.port != 0)
            {
                client.Port = this.port;
            }
            client.EnableSsl = this.enablessl;
            // Explicit credentials are used only when both user and password are set. Otherwise
            // the client falls back to the process's default credentials.
            if (!string.IsNullOrEmpty(this.user) && !string.IsNullOrEmpty(this.password))
            {
                string userVal = scope.FinalValue(this.user).ToString();
                string passwordVal = scope.FinalValue(this.password).ToString();
                client.Credentials = new NetworkCredential(userVal, passwordVal);
            }
            else
            {
                client.UseDefaultCredentials = true;
            }
            // Disposing the message also disposes its attachments, which releases the attachment
            // files after Send.
            using (MailMessage message = new MailMessage())
            {
                message.From = GetAddress(scope.FinalValue(this.from));
                AddAddresses(message.To, scope.FinalValue(this.to));
                AddAddresses(message.CC, scope.FinalValue(this.cc));
                AddAddresses(message.Bcc, scope.FinalValue(this.bcc));

                // The fields are read instead of the Subject and Body properties, so that sending
                // does not create empty tasks. When either is absent, GetContent gives an empty
                // string.
                ITask subjectValue = this.subject == null ? null : this.subject.Value;
                message.Subject = GetContent(subjectValue == null ? null : subjectValue.Execute(scope));
                message.Body = GetContent(this.body == null ? null : this.body.Run(scope));
                if (this.attachments != null)
                {
                    this.attachments.FillAttachmentCollection(message.Attachments);
                }

                // With IsHtml, a body that resolved to a node is sent as its outer markup. See
                // GetContent.
                message.IsBodyHtml = ishtml;

                client.Send(message);
            }
            return true;
        }

        /// <summary>
        /// A node gives the address from its text and the display name from its Display attribute.
        /// If that attribute is missing, the display name is empty. Any other value is converted to
        /// a string and parsed as an address.
        /// </summary>
        static MailAddress GetAddress(object value)
        {
            if (value == null)
                throw new ArgumentNullException("Cannot create an email address from a null value.");
            XPathNavigator nav = value as XPathNavigator;
            if (nav == null)
                return new MailAddress(value.ToString());
            string display = nav.GetAttribute("Display", "");
            return new MailAddress(nav.Value, display);
        }

        /// <summary>
        /// A null value adds nothing. An iterator adds one address per node, and a single node adds
        /// one address. Anything else is passed as a string, which the collection may split into
        /// several addresses.
        /// </summary>
        static void AddAddresses(MailAddressCollection addresses, object value) 
        {
            if (value != null)
            {
                if(value is XPathNodeIterator)
                {
                    foreach (XPathNavigator item in (XPathNodeIterator)value)
                    {
                        addresses.Add(GetAddress(item));
                    }
                }
                else
                {
                    if(value is XPathNavigator)
                    {
                        addresses.Add(GetAddress((XPathNavigator)value));
                    }
                    else
                    {
                        addresses.Add(value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// A node is turned into its outer XML, including its own element tags, not just its text.
        /// Null becomes an empty string.
        /// </summary>
        static string GetContent(object value)
        {
            if (value != null)
            {
                XPathNavigator nav = value as XPathNavigator;
                if (nav != null)
                {
                    return nav.OuterXml;
                }
                return value.ToString();
            }
            return string.Empty;
        }
        #endregion
    }
}
