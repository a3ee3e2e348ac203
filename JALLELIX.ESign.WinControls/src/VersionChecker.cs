using System;
using System.Reflection;
using System.Text;
using System.Web.Services.Protocols;
using JALLELIX.Windows.Forms;
using System.Windows.Forms;
using JALLELIX;
using System.Threading;
using System.IO;
using System.Net;

namespace JALLELIX.ESign.WinControls {
    internal class VersionChecker {
        private String applicationName;
        private String serviceUrl;
        private String downloadedFile;
        private String downloadUrl;

        public VersionChecker(string serviceUrl, string applicationName) {
            this.applicationName = applicationName;
            this.serviceUrl = serviceUrl;
        }

        public String ApplicationName {
            get { return applicationName; ; }
        }

        public String ServiceUrl {
            get { return serviceUrl; }
        }

        public String DownloadedFile {
            get { return downloadedFile; }
        }

        public bool Check(Boolean silent) {
            try {
                using (VersionServiceClient versionService = new VersionServiceClient()) {
                    Version currentversion;

                    versionService.Url = serviceUrl;
                    currentversion = Assembly.GetExecutingAssembly().GetName().Version;

                    if (!versionService.CheckNewVersion(Environment.OSVersion.Platform.ToString(), applicationName, currentversion.ToString())) {
                        if (!silent)
                            MessageWindow.ShowLocalized(null, "Message_", "NoNewVersion", "NoNewVersion_Title", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        return false;
                    }

                    if (MessageWindow.ShowLocalized(null, "Confirm_", "DownloadNewVersion", "DownloadNewVersion_Title", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return false;

                    downloadUrl = versionService.GetVersionUrl(Environment.OSVersion.Platform.ToString(), applicationName);
                }
                
                downloadedFile = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), Path.GetExtension(downloadUrl)));

                using(DownloadDialog downloadDialog = new DownloadDialog()) {
                    downloadDialog.Shown += delegate { ThreadPool.QueueUserWorkItem(DoDownload, downloadDialog); };
                    downloadDialog.ShowDialog();
                    // A failed download is deleted, though the dialog was ended as normal.
                    return !downloadDialog.IsAborted && File.Exists(downloadedFile);
                }
            }
            catch(SoapException) {
                if(!silent)
                    MessageWindow.ShowLocalized(null, "Message_", "UpdateServiceHasError", "UpdateServiceHasError_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(WebException) {
                if(!silent)
                    MessageWindow.ShowLocalized(null, "Message_", "ConnectionFailed", "ConnectionFailed_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception exc) {
                Service messageService = ServiceContainer.Get<Service>();

                if(messageService != null)
                    messageService.WriteLog("VersionChecker.Check", exc.Message);
            }

            return false;
        }

        private void DoDownload(object status) {
            bool isAborted = false;
            DownloadDialog updateDialog = status as DownloadDialog;
            
            using (WebClient client = new WebClient()) {
                Stream remoteStream = null;
                Stream localStream = null;
                try {
                    client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                    
                    remoteStream = client.OpenRead(downloadUrl);

                    Int64 fileSize = Int64.Parse(client.ResponseHeaders.Get("Content-Length"));
                    String titleText = Resources.GetString("Title_", "DownloadingFile", new object[] { Path.GetFileName(downloadUrl), new Uri(downloadUrl).Host });
                    Int64 bytesTransferred = 0;
                    Int32 bufferSize = 5000;
                    Byte[] buffer = null;

                    localStream = new FileStream(downloadedFile, FileMode.CreateNew);
                    updateDialog.Begin(fileSize);
                    updateDialog.SetTitle(titleText);

                    while (bytesTransferred < fileSize) {
                        buffer = new Byte[bufferSize];

                        int readSize = remoteStream.Read(buffer, 0, bufferSize);

                        if (readSize == 0) {
                            isAborted = true;
                            break;
                        }

                        if (readSize > 500 && readSize < bufferSize)
                            bufferSize -= 500;
                        else if (readSize == bufferSize)
                            bufferSize += 500;

                        localStream.Write(buffer, 0, readSize);
                        bytesTransferred += readSize;

                        if (!updateDialog.IsAborted)
                            updateDialog.StepTo(bytesTransferred);
                        else {
                            isAborted = true;
                            break;
                        }
                    }
                }
                catch (Exception) {
                    // Also a missing Content-Length or a file error: on this pool thread it would
                    // end the process and leave the dialog open. The message is shown on the dialog's
                    // thread: a second message loop on this thread breaks Mono's X11 driver.
                    updateDialog.Invoke(new MethodInvoker(delegate { MessageWindow.ShowLocalized(null, "Message_", "ConnectionFailed", "ConnectionFailed_Title", MessageBoxButtons.OK, MessageBoxIcon.Error); }));
                    isAborted = true;
                }
                finally {
                    if(localStream != null)
                        localStream.Close();

                    if(remoteStream != null)
                        remoteStream.Close();
                }
            }

            if (isAborted) {
                try {
                    if (File.Exists(downloadedFile))
                        File.Delete(downloadedFile);
                }
                catch {
                }
            }

            updateDialog.End();
        }

        public IResourceService Resources {
            get { return ServiceContainer.Get<IResourceService>(); }
        }
    }
}
