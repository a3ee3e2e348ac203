/*
 * Runs a task list with its own catch and finally blocks. Each block runs in a clone of the
 * caller's scope; the Tasks or Catch block passes its Break and returned flags back, and its
 * result becomes the task's value. Catch sees the caught exception as the $(Exception) variable.
 * The three blocks are read from and written to child elements named Tasks, Catch and Finally.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class Try : ITask
    {
        private TaskCollection tasks;
        private TaskCollection _catch;
        private TaskCollection _finally;

        public Try(Project project)
        {
            this.Project = project;
        }

        public Project Project
        {
            get;
            private set;
        }

        public TaskCollection Tasks
        {
            get
            {
                if (this.tasks == null)
                {
                    this.tasks = new TaskCollection("Tasks", this.Project);
                }
                return this.tasks;
            }
        }

        public TaskCollection Catch
        {
            get
            {
                if (this._catch == null)
                {
                    this._catch = new TaskCollection("Catch", this.Project);
                }
                return this._catch;
            }
        }

        public TaskCollection Finally
        {
            get
            {
                if (this._finally == null)
                {
                    this._finally = new TaskCollection("Finally", this.Project);
                }
                return this._finally;
            }
        }

        public object Execute(Scope scope)
        {
            // Stays null when Tasks throws and Catch is empty; the exception is then swallowed.
            object value = null;
            try
            {
                // Work done in the cloned scope does not reach the caller's scope, as far as Clone
                // separates them; a Break or Return is passed on.
                Scope child = scope.Clone();
                value = this.Tasks.Run(child);
                // Copied only when Tasks finishes; if Tasks throws, flags set before the throw are
                // not passed on.
                scope.Break = child.Break; scope.returned = child.returned;
            }
            catch (Exception pex)
            {
                // A non-empty Catch takes over the result, and an exception it throws leaves this
                // method after Finally has run.
                if (this.Catch.Count > 0)
                {
                    Scope catchScope = scope.Clone();
                    catchScope.Variables["$(Exception)"] = pex;
                    value = this.Catch.Run(catchScope);
                    scope.Break = catchScope.Break; scope.returned = catchScope.returned;
                }
            }
            finally
            {
                if (this.Finally.Count > 0)
                {
                    Scope finallyScope = scope.Clone();
                    // Finally's result and its Break or returned flags are discarded; it runs
                    // whether or not Catch ran or threw.
                    this.Finally.Run(finallyScope);
                }
            }
            return value;
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            // Clearing the fields first makes a block missing from the XML come back empty through
            // the lazy getters instead of keeping earlier content.
            this.tasks = null;
            this._catch = null;
            this._finally = null;

            foreach (XPathNavigator n in xmlNavigator.SelectChildren(XPathNodeType.Element))
            {
                switch (n.LocalName)
                {
                    case "Tasks":
                        this.Tasks.XmlParse(n);
                        break;
                    case "Catch":
                        this.Catch.XmlParse(n);
                        break;
                    case "Finally":
                        this.Finally.XmlParse(n);
                        break;
                }
            }
        }
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement("Try");

            this.Tasks.XmlCompile(writer, options);
            // Empty Catch and Finally blocks are written only with the Complete flag; Tasks is
            // always written, even when empty.
            if (this.Catch.Count > 0 || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
            {
                this.Catch.XmlCompile(writer, options);
            }

            if (this.Finally.Count > 0 || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
            {
                this.Finally.XmlCompile(writer, options);
            }

            writer.WriteEndElement();
        }
    }
}
