/*
 * Uploads a value to an FTP location. Execute expands FtpPath and runs the value task. The result
 * is turned into a stream: a Stream is used as is, a byte array is wrapped, and anything else is
 * sent as UTF-8 text. That stream is copied into the FtpWebRequest upload stream in blocks, and
 * the response is read so the upload completes. SetRequestCredentials expands UserName and
 * Password and attaches credentials only when at least one of them is non-empty. FtpPath, UserName
 * and Password are carried as XML attributes.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Text;

namespace JALLELIX.Xml.Scripting.Tasks.File
{
    public sealed class WriteFtpFileTask : ValueBasedTask, ITask, IXmlSerializable
    {
        private string ftpPath;
        private string userName;
        private string password;

        public WriteFtpFileTask(Project project)
            : base("WriteFtpFile", project) { }

        [VariableSpec]
        public string FtpPath
        {
            get
            {
                return ftpPath;
            }
            set
            {
                ftpPath = value;
            }
        }

        [VariableSpec]
        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }

        [VariableSpec]
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            string finalFtpPath = scope.ExpandValue(this.FtpPath);
            if (string.IsNullOrEmpty(finalFtpPath))
            {
                throw new ArgumentNullException("finalFtpPath");
            }

            EnsureValueTask();

            object value = this.Value.Execute(scope);
            // Only null and empty strings are rejected; an empty byte array or an empty stream
            // still produces an upload of zero bytes.
            if (value == null ||
                value is string && string.IsNullOrEmpty(value as string))
            {
                throw new ScriptingException("Executed value is null or empty!");
            }

            // WebRequest.Create returns an FtpWebRequest only for an ftp URI; any other scheme
            // makes this cast throw InvalidCastException.
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(finalFtpPath));
            // Binary mode sends bytes unchanged, and passive mode has the client open the data
            // connection.
            request.UseBinary = true;
            request.UsePassive = true;
            request.Method = WebRequestMethods.Ftp.UploadFile;

            SetRequestCredentials(scope, request);

            using (Stream ftpRequestStream = request.GetRequestStream())
            {
                Stream writeStream = null;
                // A Stream result is disposed by the using block below, so the stream handed over
                // by the value task is closed after the upload.
                if (value is Stream)
                {
                    writeStream = value as Stream;
                }
                else if (value is byte[])
                {
                    writeStream = new MemoryStream(value as byte[]);
                }
                else
                {
                    // Encoding.GetBytes emits no byte-order mark, so the uploaded text starts
                    // directly with its first character.
                    writeStream = new MemoryStream(Encoding.UTF8.GetBytes(value.ToString()));
                }

                using (writeStream)
                {
                    int BUFFER = 5000;
                    byte[] buffer = new byte[BUFFER];
                    // Starting readCount at the buffer size makes the loop perform at least one
                    // read.
                    int readCount = BUFFER;
                    // Copies in blocks of up to 5000 bytes until a read returns nothing; for 12000
                    // bytes that means reads of 5000, 5000, 2000 and 0.
                    while (readCount > 0)
                    {
                        readCount = writeStream.Read(buffer, 0, BUFFER);
                        // On the final pass readCount is 0, so this write sends nothing.
                        ftpRequestStream.Write(buffer, 0, readCount);
                    }
                }
            }

            // Reading the response completes the FTP upload command, so errors reported by the
            // server surface here as a WebException. Disposing the response releases the
            // connection.
            using (request.GetResponse())
            { }

            return null;
        }

        private void SetRequestCredentials(Scope scope, FtpWebRequest request)
        {
            string user = scope.ExpandValue(this.userName);
            string pass = scope.ExpandValue(this.password);

            if (!string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(pass))
            {
                NetworkCredential credentials = null;
                if (!string.IsNullOrEmpty(user))
                {
                    string[] userInformations = user.Split('\\');

                    if (userInformations.Length == 1)
                    {
                        credentials = new NetworkCredential(userInformations[0], pass);
                    }
                    else if (userInformations.Length == 2)
                    {
                        credentials = new NetworkCredential(userInformations[1], pass, userInformations[0]);
                    }
                }
                else
                {
                    credentials = new NetworkCredential(null, pass);
                }

                if (credentials != null)
                {
                    request.Credentials = credentials;
                }
            }
        }

        #endregion

        #region IXMlSerializable Members

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("FtpPath", this.ftpPath);
            writer.WriteAttributeString("UserName", this.UserName);
            writer.WriteAttributeString("Password", this.Password);
        }

        protected override void XmlParseCore(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            // Missing attributes become empty strings, so an absent FtpPath only fails when
            // Execute runs.
            this.ftpPath = xmlNavigator.GetAttribute("FtpPath", "");
            this.UserName = xmlNavigator.GetAttribute("UserName", "");
            this.Password = xmlNavigator.GetAttribute("Password", "");
        }

        #endregion
    }
}
