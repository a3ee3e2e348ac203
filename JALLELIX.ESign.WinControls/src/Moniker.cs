/*
 * Runs a signing request given as a "sign" URI. Open turns the URI into a download address,
 * fetches an XML request, downloads every listed file to a temporary ".txt" file and passes them
 * to the FileViewer to sign. When the viewer raises SignCompleted, each signed ".cms" is rewritten
 * with detached content and uploaded. The field fileToSign maps each temporary path to its XML
 * entry, and is shared by the download, sign and upload steps, so Open must fill it before
 * SignCompleted can upload anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using JALLELIX;
using JALLELIX.Windows.Forms;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;

namespace JALLELIX.ESign.WinControls
{
    class Moniker
    {
        private readonly string SCHEME_SIGN = "sign";
        FileViewer viewer;
        Uri xmlUrl;
        Dictionary<string, Dictionary<string, string>> fileToSign;
        bool ignoreLicense;

        /// <summary>
        /// Subscribes to the viewer's SignCompleted event, so uploads run from the viewer's signing
        /// flow rather than from Open.
        /// </summary>
        public Moniker(FileViewer viewer)
        {
            this.viewer = viewer;
            this.viewer.SignCompleted += SignCompleted;
        }

        /// <summary>
        /// Reads the "protocol" query parameter, stopping at the next '&amp;'. For
        /// "?protocol=https&amp;x=1", start is 1 + 10 = 11, '&amp;' is at 16, and the result is
        /// "https". A missing or empty value gives "http".
        /// </summary>
        private string GetProtocolName(Uri url)
        {
            string protocol = "";
            string prefix = "protocol=";
            int start = url.Query.IndexOf(prefix);
            if (start >= 0)
            {
                start += prefix.Length;
                int end = url.Query.IndexOf('&', start);
                if (end >= 0)
                    protocol = url.Query.Substring(start, end - start);
                else
                    protocol = url.Query.Substring(start);
            }
            if (protocol.Length == 0)
                protocol = "http";
            return protocol;
        }

        public void Open(string parameter)
        {
            Uri url = new Uri(parameter);
            // Any other scheme is ignored. The scheme is replaced so the same host, path and query
            // can be downloaded with the named protocol.
            if (url.Scheme == SCHEME_SIGN)
            {
                UriBuilder ub = new UriBuilder(url);
                ub.Scheme = GetProtocolName(url);
                xmlUrl = ub.Uri;
                byte[] buffer = Download(xmlUrl);
                if (buffer != null)
                {
                    string xml = Encoding.UTF8.GetString(buffer);
                    Dictionary<string, string>[] dics = ParseXml(xml);
                    // A null result means the XML failed to parse or had no SignatureRequest/Url
                    // element.
                    if (dics == null)
                        return;
                    fileToSign = new Dictionary<string, Dictionary<string, string>>();
                    for (int i = 0; i < dics.Length; i++)
                    {
                        buffer = Download(new Uri(dics[i]["Url"]));
                        // Files that fail to download are skipped, so fileToSign may hold fewer
                        // entries than the XML lists.
                        if (buffer != null)
                        {
                            string file = Path.ChangeExtension(Path.GetTempFileName(), ".txt");
                            fileToSign.Add(file, dics[i]);
                            File.WriteAllBytes(file, buffer);
                        }
                    }
                    SignFile();
                    // The temporary copies are deleted after SignFile returns. A failure to delete
                    // one does not stop the others.
                    foreach (string file in fileToSign.Keys)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch { }
                    }
                }
            }
        }

        private void SignFile()
        {
            ((ContainerControl)viewer).ParentForm.Hide();
            // Both arrays follow the dictionary's key order. SignCompleted reads viewer.Filenames
            // back by index.
            string[] filenames = new string[fileToSign.Keys.Count];
            string[] filenamelist = new string[fileToSign.Keys.Count];
            int i = 0;
            foreach (string file in fileToSign.Keys)
            {
                // The display name is the entry's "Name" child if present, otherwise the 1-based
                // position, e.g. "2".
                filenamelist[i] = fileToSign[file].ContainsKey("Name") ? fileToSign[file]["Name"] : (i + 1).ToString();
                filenames[i++] = file;
            }
            viewer.Filenamelist = filenamelist;
            viewer.Filenames = filenames;
            viewer.SignFile(ignoreLicense, true, true);
            // The application ends once viewer.SignFile returns.
            Application.Exit();
        }

        void SignCompleted(object sender, EventArgs e)
        {
            if (fileToSign != null)
            {
                // Only files that are keys in fileToSign are processed. The signed output is taken
                // to be the file with ".cms" appended, unless it already ends in ".cms".
                for (int i = 0; i < fileToSign.Keys.Count; i++)
                {
                    string file = viewer.Filenames[i];
                    if (fileToSign.ContainsKey(file))
                    {
                        string cms = Path.GetExtension(file).ToLowerInvariant() == ".cms" ? file : file + ".cms";
                        string detachfile = Path.ChangeExtension(Path.GetTempFileName(), ".cms");
                        string detachcms = Path.ChangeExtension(Path.GetTempFileName(), ".cms");
                        File.Copy(cms, detachfile, true);
                        using (Stream s = new FileStream(detachfile, FileMode.Open, FileAccess.Read))
                        {
                            CMSSignedData sd = new CMSSignedData();
                            sd.Load(s);
                            using (Stream s2 = new FileStream(detachcms, FileMode.Create, FileAccess.Write))
                            {
                                // The signed data is reloaded from a copy and saved to a second
                                // temporary file with its content marked detached, so the upload
                                // carries the signature without the document.
                                sd.Content.Detached = true;
                                sd.Save(s2);
                            }
                        }
                        // Each file goes to its own "UploadUrl" if the entry has one, otherwise
                        // back to the request XML address.
                        Upload(fileToSign[file].ContainsKey("UploadUrl") ? new Uri(fileToSign[file]["UploadUrl"]) : xmlUrl, detachcms);
                    }
                }
            }
        }

        /// <summary>
        /// Resolved from ServiceContainer on each access and used only for logging.
        /// </summary>
        Service Service
        {
            get { return ServiceContainer.Get<Service>(); }
        }

        private Dictionary<string, string>[] ParseXml(string xml)
        {
            try
            {
                XmlDocument xd = new XmlDocument();
                // A null resolver stops the parser from fetching external resources referenced by
                // the XML.
                xd.XmlResolver = null;
                XmlNode url;
                XmlNodeList files;
                xd.LoadXml(xml);
                url = xd.SelectSingleNode("SignatureRequest/Url");
                files = xd.SelectNodes("SignatureRequest/AllFiles/File");
                if (url == null)
                    return null;
                XmlNode nignoreLicense = xd.SelectSingleNode("SignatureRequest/IgnoreLicense");
                // TryParse leaves ignoreLicense false when the text is not "true" or "false".
                if (nignoreLicense != null)
                    bool.TryParse(nignoreLicense.InnerText, out ignoreLicense);
                // With no File elements, the request's own Url becomes the single file to
                // download.
                if (files.Count == 0)
                {
                    return new Dictionary<string, string>[] { new Dictionary<string, string>() { { "Url", Uri.IsWellFormedUriString(url.InnerText, UriKind.Absolute) ? url.InnerText : null } } };
                }
                Dictionary<string, string>[] dics = new Dictionary<string, string>[files.Count];
                int i = 0;
                foreach (XmlNode file in files)
                {
                    XmlNodeList nl = file.ChildNodes;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (XmlNode node in nl)
                    {
                        // Any child whose name contains "Url" is stored as null unless it is an
                        // absolute URI. A repeated child name makes Add throw, which the catch
                        // below turns into a null result.
                        if (node.Name.Contains("Url"))
                            dic.Add(node.Name, Uri.IsWellFormedUriString(node.InnerText, UriKind.Absolute) ? node.InnerText : null);
                        else
                            dic.Add(node.Name, node.InnerText);
                    }
                    dics[i++] = dic;
                }
                return dics;
            }
            catch (Exception ex)
            {
                // The whole XML text is written into the log message.
                string msg = string.Format("error parsing data '{0}' ({1})", xml, ex.Message);
                this.Service.WriteLog("Moniker.ParseXml", msg);
            }
            return null;
        }

        private byte[] Download(Uri url)
        {
            using (WebClient client = new WebClient())
            {
                byte[] ret = null;
                try
                {
                    // Only a WebException is caught and logged, giving null; other exceptions
                    // reach the caller.
                    ret = client.DownloadData(url);
                }
                catch (WebException ex)
                {
                    string msg = string.Format("error downloading url '{0}' ({1})", url, ex.Message);
                    this.Service.WriteLog("Moniker.Download", msg);
                }
                return ret;
            }
        }

        private void Upload(Uri url, string file)
        {
            using (WebClient client = new WebClient())
            {
                try
                {
                    // Sends the file with WebClient.UploadFile. As in Download, only a
                    // WebException is logged.
                    client.UploadFile(url, file);
                }
                catch (WebException ex)
                {
                    string msg = string.Format("error downloading url '{0}' ({1})", url, ex.Message);
                    this.Service.WriteLog("Moniker.Upload", msg);
                }
            }
        }
    }
}
