/*
 * Runs a shell command through cmd.exe /c and returns its standard output as a string. The command
 * text comes from the inherited value task, and optional credentials are resolved through the
 * scope and set on the start info. Output and error are read asynchronously, and the process is
 * killed if it has not exited within TimeOut milliseconds. The timeout and credentials are read
 * from and written to attributes of the Command element.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class CommandTask : ValueBasedTask, ITask
    {
        private string userName;
        private string password;
        private string domain;
        /// <summary>
        /// Milliseconds Execute waits for the process; 10000 unless the TimeOut attribute sets
        /// another value.
        /// </summary>
        private int timeOut = 10000;

        public CommandTask(Project project)
            : base("Command", project)
        {
        }

        public int TimeOut
        {
            get { return this.timeOut; }
            set { this.timeOut = value; }
        }
        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }
        public string Domain
        {
            get { return this.domain; }
            set { this.domain = value; }
        }

        /// <summary>
        /// Hides the inherited Execute; because the class lists ITask again, calls through ITask
        /// map here, while calls through a ValueBasedTask reference do not.
        /// </summary>
        public new object Execute(Scope scope)
        {
            this.EnsureValueTask();
            object command = this.Value.Execute(scope);
            if (command == null)
            {
                throw new ArgumentNullException("Command cannot be null");
            }
            // The value is turned into text and passed after /c, so cmd.exe runs it and then
            // exits.
            string command_string = command.ToString();

            ProcessStartInfo processStartInfo = new ProcessStartInfo("cmd.exe", "/c " + command_string);
            processStartInfo.RedirectStandardInput = true;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Credentials are applied only when both UserName and Password are set; a domain on
            // its own is ignored.
            if (!string.IsNullOrEmpty(this.userName) && !string.IsNullOrEmpty(this.password))
            {
                // The stored strings are resolved through scope.FinalValue before use, and a null
                // result throws.
                object userName = scope.FinalValue(this.userName);
                object password = scope.FinalValue(this.password);
                if (userName == null)
                {
                    throw new ArgumentNullException("User Name");
                }
                if (password == null)
                {
                    throw new ArgumentNullException("Password");
                }
                processStartInfo.UserName = userName.ToString();
                // ProcessStartInfo takes the password only as a SecureString, so it is built one
                // character at a time and then sealed with MakeReadOnly.
                processStartInfo.Password = new SecureString();
                string text = password.ToString();
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    processStartInfo.Password.AppendChar(c);
                }
                processStartInfo.Password.MakeReadOnly();
                if (!string.IsNullOrEmpty(this.domain))
                {
                    object obj = scope.FinalValue(this.domain);
                    if (obj == null)
                    {
                        throw new ArgumentNullException("Domain");
                    }
                    processStartInfo.Domain = obj.ToString();
                }
            }
            using (Process process = Process.Start(processStartInfo))
            {
                // Output is read while the process runs, so a full redirected pipe buffer does not
                // block it.
                var outputRead = process.StandardOutput.ReadToEndAsync();
                var errorRead = process.StandardError.ReadToEndAsync();
                // WaitForExit returns false once TimeOut expires; with the default of 10000, a
                // command still running after 10 seconds falls through to Kill.
                if (process.WaitForExit(this.TimeOut))
                {
                    string result = outputRead.Result;
                    string errorResult = errorRead.Result;
                    // Any text on standard error turns the run into a failure, even when the exit
                    // code is zero; the exit code itself is not checked.
                    if (!string.IsNullOrEmpty(errorResult))
                    {
                        throw new InvalidOperationException(errorResult);
                    }
                    return result;
                }
                process.Kill();
                throw new TimeoutException(string.Format("Command [{0}] can not be executed in {1} miliseconds.", command_string, this.timeOut));
            }
        }
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // Attributes are written before the base hook, and all four are emitted even when
            // unset.
            writer.WriteAttributeString("TimeOut", this.timeOut.ToString());
            writer.WriteAttributeString("UserName", this.userName);
            writer.WriteAttributeString("Password", this.password);
            writer.WriteAttributeString("Domain", this.domain);
            base.XmlCompileCore(writer, options);
        }
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            string time = xmlNavigator.GetAttribute("TimeOut", "");
            if (!string.IsNullOrEmpty(time))
            {
                // int.Parse throws on text that is not an integer; a missing attribute keeps the
                // current value.
                this.timeOut = int.Parse(time);
            }
            this.userName = xmlNavigator.GetAttribute("UserName", "");
            this.Password = xmlNavigator.GetAttribute("Password", "");
            this.domain = xmlNavigator.GetAttribute("Domain", "");
        }
    }
}
