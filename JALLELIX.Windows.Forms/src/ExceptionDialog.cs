/*
 * Shows an unhandled exception, writes it to the Windows event log and, when a reporting URL is
 * set and the checkbox stays ticked, posts it to that URL in the background. ShowDialog(owner,
 * exception) drives the flow: it logs first, fills the details box, shows the form modally, then
 * queues the upload only on an OK result. The event log handle is static and created on first use.
 * If the registry source is missing, it is first added through an elevated Reg.exe. The form
 * starts collapsed, and the Details button toggles its height.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using System.Collections.Specialized;
using System.Text;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// This class represents a form that user can use to report bugs
	/// to your web site.
	/// </summary>
	public class  ExceptionDialog : DialogBase
	{
		#region Private Members

		/// <summary>
		/// Set through ErrorReportingUrl and read again by ReportError on a thread-pool thread
		/// after the dialog has closed.
		/// </summary>
		private string errorReportingUrl;
		/// <summary>
		/// Shared by every instance and created lazily by the EventLog property.
		/// </summary>
		private static EventLog eventLog;

		#endregion
		/// <summary>
		/// Initializes a new instance of the <see cref="ExceptionDialog"/> class.
		/// </summary>
		public ExceptionDialog()
		{
			InitializeComponent();

            // The designer leaves the height well above 200, so this first toggle collapses the
            // dialog to 200 and hides the details box.
            ToogleDetails();

            // Update the error icon
            this.pictureBox1.Image = (System.Drawing.Image)FormBase.Resources.GetObject("Image_Error");
		}

        /// <summary>
        /// Gets or sets the error reporting URI.
        /// </summary>
        /// <value>The error reporting URL.</value>
        public string ErrorReportingUrl
        {
            get { return this.errorReportingUrl; }
            set 
            { 
                this.errorReportingUrl = value;
                this.OnErrorReportingUrlChanged();
            }
        }

		/// <summary>
		/// Called when the error reporting URL changes.
		/// </summary>
		private void OnErrorReportingUrlChanged()
        {
            // A null or empty URL disables and unticks the checkbox, so ShowDialog cannot queue a
            // report without a destination.
            sendReport.Enabled = !string.IsNullOrEmpty(this.errorReportingUrl);
            sendReport.Checked = !string.IsNullOrEmpty(this.errorReportingUrl);
        }

        /// <summary>
        /// Make sure the event log source exists.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <param name="sourceName">Name of the source.</param>
        private static void EnsureSourceExists(string logName, string sourceName)
        {
            // For example, log "JALLELIX" and product "MyApp" give
            // SYSTEM\CurrentControlSet\Services\EventLog\JALLELIX\MyApp under HKLM.
            string path = @"SYSTEM\CurrentControlSet\Services\EventLog\" + logName + @"\" +
                sourceName;
            // A null key means the event source is not yet registered under HKLM.
            using (RegistryKey logKey = Registry.LocalMachine.OpenSubKey(path))
            {
                // check if the source does not exist
                if (logKey == null)
                {
                    ProcessStartInfo psi = new ProcessStartInfo("Reg.exe");
                    psi.UseShellExecute = true;
                    // Double quotes inside the path are backslash-escaped before the path is
                    // wrapped in quotes, so a product name with spaces stays one argument.
                    psi.Arguments = @"add ""HKLM\" + path.Replace("\"", "\\\"") + @"""";
                    // The runas verb, which needs UseShellExecute, asks Windows to start Reg.exe
                    // elevated; the wait below lets the key exist before the EventLog property
                    // creates the log.
                    psi.Verb = "runas";

                    Process regEx = Process.Start(psi);
                    // Process.Start can return null when no new process is started, and the wait
                    // is skipped then.
                    if (regEx != null)
                        regEx.WaitForExit();
                }
            }
        }

        private static EventLog EventLog
        {
            get
            {
                if (eventLog == null)
                {
                    // The application's product name serves as the source, so each application
                    // writes under its own source in the shared log.
                    EnsureSourceExists("JALLELIX", Application.ProductName);

                    eventLog = new EventLog("JALLELIX");
                    eventLog.Source = Application.ProductName;
                }
                return eventLog;
            }
        }

        public static void LogError(Exception ex)
        {
            try
            {
                // Event ID and category are both 0; the full exception text, stack trace included,
                // becomes the entry message.
                EventLog.WriteEntry(ex.ToString(), EventLogEntryType.Error, 0, 0);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // User may not have write permissions for local machine 
                // or write permissions for registry
            }
        }

		/// <summary>
		/// Shows the dialog.
		/// </summary>
		/// <param name="owner">Any object that implements IWin32Window that represents the top-level window that will own the modal dialog box.</param>
		/// <param name="exception">The exception to report.</param>
		/// <returns></returns>
        public DialogResult ShowDialog(IWin32Window owner, Exception exception)
        {
            // Logging comes before the dialog opens, so the entry is written whatever the user
            // chooses.
            LogError(exception);

            this.errorDetails.Text = exception.ToString();

            DialogResult dr = ShowDialog(owner);
            // OK comes from DialogBase's OK handler; Cancel, Escape or closing the window give
            // other results and skip the upload.
            if (dr == DialogResult.OK &&
                this.sendReport.Checked)
            {
                // The upload runs on the thread pool with the exception as state, so this method
                // returns without waiting for the network.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ReportError), exception);
            }

            return dr;
        }

		/// <summary>
		/// Changes the height of the dialog from hiding and showing the details 
		/// of the exception.
		/// </summary>
        private void ToogleDetails()
		{
			// Only an exact height of 200 counts as collapsed and expands to 450; any other height
			// collapses to 200.
			if (this.Height == 200)
				this.Height = 450;
			else
				this.Height = 200;
		}

		/// <summary>
		/// Called when the detail button is clicked.
		/// </summary>
		/// <param name="sender">The control initiating the event.</param>
		/// <param name="e">The <see cref="EventArgs "/> instance containing the event data.</param>
        private void showDetails_Click(object sender, System.EventArgs e)
        {
            ToogleDetails();
        }

		/// <summary>
		/// Report the error to the website.
		/// </summary>
		/// <param name="state">The exception to report.</param>
        private void ReportError(object state)
        {
            // State that is not an Exception is ignored and nothing is sent.
            Exception ex = state as Exception;
            if (ex != null)
            {
                NameValueCollection c = new NameValueCollection();
                string build = Assembly.GetExecutingAssembly().GetName().Version.Build.ToString();
				c.Add("os", Environment.OSVersion.ToString());
				c.Add("build", build);
                // The machine name prefixes the message, so machine PC1 and message "Disk full"
                // give "(PC1) Disk full".
                c.Add("summary", string.Format("({0}) {1}", Environment.MachineName, ex.Message));
                c.Add("description", ex.ToString());

                WebClient client = new WebClient();
                client.Encoding = Encoding.UTF8;
                try
                {
                    // UploadValues posts the fields form-encoded; only WebException is caught, so
                    // a failed request is dropped without retry.
                    client.UploadValues(this.errorReportingUrl, c);
                }
                catch (WebException)
                {
                    // Ignore exceptions while reporting the error
                }
            }
        }

		#region Windows Form Designer generated code

		private System.Windows.Forms.Button showDetails;
		private System.Windows.Forms.Label errorMessage;
		private System.Windows.Forms.CheckBox sendReport;
		private System.Windows.Forms.TextBox errorDetails;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Runs after DialogBase's constructor has created ButtonOK and ButtonCancel. It
		/// repositions those inherited buttons and anchors them to the top, so they keep their
		/// place when the height toggles.
		/// </summary>
		private void InitializeComponent()
		{
            this.showDetails = new System.Windows.Forms.Button();
            this.errorMessage = new System.Windows.Forms.Label();
            this.sendReport = new System.Windows.Forms.CheckBox();
            this.errorDetails = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.ButtonOK, null);
            this.ButtonOK.Location = new System.Drawing.Point(330, 138);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(411, 138);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            // 
            // showDetails
            // 
            this.commands.SetCommand(this.showDetails, null);
            this.showDetails.Location = new System.Drawing.Point(12, 137);
            this.showDetails.Name = "showDetails";
            this.localization.SetResourceKey(this.showDetails, "Button_Details");
            this.showDetails.Size = new System.Drawing.Size(75, 23);
            this.showDetails.TabIndex = 2;
            this.showDetails.Text = "&Details";
            this.showDetails.UseVisualStyleBackColor = true;
            this.showDetails.Click += new System.EventHandler(this.showDetails_Click);
            // 
            // errorMessage
            // 
            this.errorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorMessage.Location = new System.Drawing.Point(66, 12);
            this.errorMessage.Name = "errorMessage";
            this.localization.SetResourceKey(this.errorMessage, "Label_UnhandledException");
            this.errorMessage.Size = new System.Drawing.Size(416, 112);
            this.errorMessage.TabIndex = 3;
            this.errorMessage.Text = "label1";
            // 
            // sendReport
            // 
            this.sendReport.AutoSize = true;
            this.commands.SetCommand(this.sendReport, null);
            this.sendReport.Enabled = false;
            this.sendReport.Location = new System.Drawing.Point(93, 141);
            this.sendReport.Name = "sendReport";
            this.localization.SetResourceKey(this.sendReport, "Label_SendErrorReport");
            this.sendReport.Size = new System.Drawing.Size(84, 17);
            this.sendReport.TabIndex = 4;
            this.sendReport.Text = "Send Report";
            this.sendReport.UseVisualStyleBackColor = true;
            // 
            // errorDetails
            // 
            this.errorDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorDetails.Location = new System.Drawing.Point(12, 166);
            this.errorDetails.Multiline = true;
            this.errorDetails.Name = "errorDetails";
            this.errorDetails.ReadOnly = true;
            this.errorDetails.Size = new System.Drawing.Size(474, 235);
            this.errorDetails.TabIndex = 5;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // ExceptionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(494, 413);
            this.Controls.Add(this.showDetails);
            this.Controls.Add(this.errorMessage);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.sendReport);
            this.Controls.Add(this.errorDetails);
            this.Name = "ExceptionDialog";
            this.localization.SetResourceKey(this, "Title_UnhandledException");
            this.Text = "ExceptionDialog";
            this.Controls.SetChildIndex(this.errorDetails, 0);
            this.Controls.SetChildIndex(this.sendReport, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.errorMessage, 0);
            this.Controls.SetChildIndex(this.showDetails, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
    }
}
