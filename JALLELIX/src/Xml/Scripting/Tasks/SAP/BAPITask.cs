/*
 * Runs one SAP function module through the late-bound SAP.Functions COM component as a scripted
 * task, and saves or loads its settings as XML. Execute creates the component and fills its
 * connection from the stored settings, expanded against the scope. It then logs on, fills input
 * parameters and input tables from the scope's data, and calls the function. After the call it
 * hands the returned parameters and tables to the configured output tasks and structures, then
 * logs off. Every call to the component goes through ReflectionHelper, so member names are
 * resolved only at run time.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using JALLELIX.Xml.Scripting;
using System.Xml;
using System.Globalization;

namespace JALLELIX.Xml.Scripting.Tasks.SAP
{
    public class BAPITask : ITask, IXmlSerializable
    {
        /// <summary>
        /// Project handed to each collection when its getter first creates it.
        /// </summary>
        Project project;

        string client;
        string user;
        string password;
        string language;
        /// <summary>
        /// Default system name used until XmlParse runs; XmlParse overwrites it with the attribute
        /// value, which is an empty string when the attribute is absent.
        /// </summary>
        string sapsystem = "R30";
        string applicationServer;
        string function;
        string codePage;
        /// <summary>
        /// Both -1 and 0 mean unset, because GetConnection and XmlCompile pass the level on only
        /// when it is greater than zero.
        /// </summary>
        int traceLevel = -1;
        string xmlNodeName = "BAPI";
        ParameterCollection inputParameters;
        TaskCollection outputParameters;
        SAPStructureCollection inputTables;
        SAPStructureCollection outputTables;

        public BAPITask(Project project)
        {
            this.project = project;
        }

        public string Client
        {
            get { return client; }
            set { client = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        public string SAPSystem
        {
            get { return sapsystem; }
            set { sapsystem = value; }
        }

        public string ApplicationServer
        {
            get { return applicationServer; }
            set { applicationServer = value; }
        }

        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        public int TraceLevel
        {
            get { return traceLevel; }
            set { traceLevel = value; }
        }

        /// <summary>
        /// Like the three collection getters below, this creates the collection on first access,
        /// bound to the project and its XML section name. XmlCompile reads all four through their
        /// getters, so even a task that never uses them ends up holding empty collections.
        /// </summary>
        public ParameterCollection InputParameters
        {
            get
            {
                if (inputParameters == null) {
                    inputParameters = new ParameterCollection(project, "InputParameters");
                }
                return inputParameters;
            }
        }

        public TaskCollection OutputParameters
        {
            get
            {
                if (outputParameters == null) {
                    outputParameters = new TaskCollection("OutputParameters", project);
                }
                return outputParameters;
            }
        }

        public SAPStructureCollection InputTables
        {
            get
            {
                if (inputTables == null) {
                    inputTables = new SAPStructureCollection(project, "InputTables");
                }
                return inputTables;
            }
        }

        public SAPStructureCollection OutputTables
        {
            get
            {
                if (outputTables == null) {
                    outputTables = new SAPStructureCollection(project, "OutputTables");
                }
                return outputTables;
            }
        }

        /// <summary>
        /// Looks up the COM class registered under the SAP.Functions ProgID and creates a new
        /// instance; Execute calls this once per run. If the ProgID is not registered,
        /// GetTypeFromProgID returns null and CreateInstance then throws.
        /// </summary>
        object GetApplication()
        {
            Type t = Type.GetTypeFromProgID("SAP.Functions");
            return Activator.CreateInstance(t);
        }

        /// <summary>
        /// Only configures the component's Connection object; Execute must call Logon afterwards.
        /// </summary>
        object GetConnection(object application, Scope scope)
        {
            object connection = ReflectionHelper.GetProperty(application, "Connection");
            // Each setting is passed through scope.ExpandValue at run time, so the value sent to
            // SAP can differ from the stored string, while XmlCompile writes the unexpanded form.
            string cl = scope.ExpandValue(client);
            string us = scope.ExpandValue(user);
            string pw = scope.ExpandValue(password);
            string lg = scope.ExpandValue(language);
            string sys = scope.ExpandValue(sapsystem);
            string appServ = scope.ExpandValue(applicationServer);
            // The local shadows the field, so the field is read through this.
            string codePage = scope.ExpandValue(this.codePage);

            ReflectionHelper.SetProperty(connection, "Client", cl);
            ReflectionHelper.SetProperty(connection, "User", us);
            ReflectionHelper.SetProperty(connection, "Password", pw);
            ReflectionHelper.SetProperty(connection, "Language", lg);
            ReflectionHelper.SetProperty(connection, "System", sys);
            ReflectionHelper.SetProperty(connection, "ApplicationServer", appServ);

            // The six settings above are always assigned, even when empty. CodePage is set only
            // when its expanded value is non-empty, and TraceLevel only when it is above zero;
            // otherwise the component keeps its own values.
            if (!string.IsNullOrEmpty(codePage)) {
                ReflectionHelper.SetProperty(connection, "CodePage", codePage);
            }

            if (traceLevel > 0) {
                ReflectionHelper.SetProperty(connection, "TraceLevel", traceLevel);
            }

            return connection;
        }

        /// <summary>
        /// Must run before the function's Call. Each input parameter's name selects the member of
        /// the same name in Exports, and that member's Value is set to the result of running the
        /// parameter's value task against the caller's scope.
        /// </summary>
        void UpdateInputParameters(object sapFunction, Scope scope)
        {
            object exports = ReflectionHelper.GetProperty(sapFunction, "Exports");

            foreach (Parameter param in InputParameters) {
                object export = ReflectionHelper.GetProperty(exports, param.Name);
                object value = param.Value.Execute(scope);
                ReflectionHelper.SetProperty(export, "Value", value);
            }
        }

        /// <summary>
        /// Runs only after a successful Call. Every returned import is stored on a cloned scope as
        /// a variable keyed by its name in $(...) form, so an import named X becomes the key $(X).
        /// Each output task then runs against that clone in collection order.
        /// </summary>
        void UpdateOutputParameters(object sapFunction, Scope scope)
        {
            object imports = ReflectionHelper.GetProperty(sapFunction, "Imports");
            Scope context = scope.Clone();

            foreach (object import in (System.Collections.IEnumerable)imports) {
                object name = ReflectionHelper.GetProperty(import, "Name");
                object value = ReflectionHelper.GetProperty(import, "Value");
                context.Variables[string.Format("$({0})", name)] = value;
            }
            foreach (ITask task in OutputParameters) {
                task.Execute(context);
            }
        }

        /// <summary>
        /// For each input structure, every SAP table whose Name equals the structure's Name
        /// (case-sensitive) is filled. A structure with no matching table is skipped without error,
        /// and a name matched by two tables fills both.
        /// </summary>
        void UpdateImportTables(object tables, Scope scope)
        {
            foreach (SAPStructure structure in InputTables) {
                foreach (object table in (System.Collections.IEnumerable)tables) {
                    string name = (string)ReflectionHelper.GetProperty(table, "Name");

                    if (structure.Name == name) {
                        // Tracks the row just appended: the first selected node appends row 1 and
                        // writes its cells there, the second appends row 2, and so on. The counter
                        // restarts at 1 for each matching table.
                        int rowNumber = 1;
                        // structure.Node is resolved through FinalValue to an XPath expression and
                        // evaluated against the scope's data node. Each result becomes one SAP
                        // row, and its column values are computed in a scope cloned onto that
                        // node.
                        string path = scope.FinalValue(structure.Node).ToString();
                        foreach (XPathNavigator row in scope.DataNode.Select(path)) {
                            ReflectionHelper.CallMethod(table, "AppendRow");
                            Scope rowContext = scope.Clone(row);
                            // Cells are addressed by column name, so the configured columns need
                            // not follow the SAP table's column order.
                            foreach (Column column in structure.Columns) {
                                object value = column.Value.Execute(rowContext);
                                ReflectionHelper.CallMethod(table, "Cell", rowNumber, column.Name, value);
                            }
                            rowNumber++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after Call; each output structure whose name matches a returned table reads that
        /// table through SAPStructure.Execute.
        /// </summary>
        void UpdateOutputTables(object tables, Scope scope)
        {
            foreach (SAPStructure structure in OutputTables) {
                foreach (object table in (System.Collections.IEnumerable)tables) {
                    string name = (string)ReflectionHelper.GetProperty(table, "Name");
                    int rowCount = (int)ReflectionHelper.GetProperty(table, "RowCount");
                    if (structure.Name == name) {
                        structure.Execute(table, scope);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null both after a failed logon and after success. A failed logon shows only as
        /// that early return, while a failed Call throws.
        /// </summary>
        object ITask.Execute(Scope scope)
        {
            object app = this.GetApplication();
            object connection = this.GetConnection(app, scope);
            // Logon is called with 0 and true. If it reports false, the method returns before the
            // try, so Logoff is not called for a session that never opened.
            bool success = (bool)ReflectionHelper.CallMethod(connection, "Logon", 0, true);

            if (!success) {
                return null;
            }
            try {
                // Inputs must be placed on the function object and its tables before Call, and
                // outputs are read only after it, so these steps keep this order.
                object sapFunction = ReflectionHelper.CallMethod(app, "Add", function);
                object tables = ReflectionHelper.GetProperty(sapFunction, "Tables");
                UpdateInputParameters(sapFunction, scope);
                UpdateImportTables(tables, scope);
                bool called = (bool)ReflectionHelper.CallMethod(sapFunction, "Call");

                if (!called) {
                    // When Call returns false, the component's Exception text becomes the message
                    // of the thrown exception, and output parameters and tables are not read.
                    string message = ReflectionHelper.GetProperty<string>(sapFunction, "Exception");
                    throw new Exception(message);
                }

                UpdateOutputParameters(sapFunction, scope);
                UpdateOutputTables(tables, scope);
                return null;
            }
            finally {
                // Runs after any successful logon, whether the call succeeded, returned false or
                // threw.
                ReflectionHelper.CallMethod(connection, "Logoff");
            }
        }

        enum RFC_RC : short
        {
            RFC_OK = 0,
            RFC_FAILURE = 1,
            RFC_EXCEPTION = 2,
            RFC_SYS_EXCEPTION = 3,
            RFC_CALL = 4,
            RFC_INTERNAL_COM = 5,
            RFC_CLOSED = 6,
            RFC_RETRY = 7,
            RFC_NO_TID = 8,
            RFC_EXECUTED = 9,
            RFC_SYNCHRONIZE = 10,
            RFC_MEMORY_INSUFFICIENT = 11,
            RFC_VERSION_MISMATCH = 12,
            RFC_NOT_FOUND = 13,
            RFC_CALL_NOT_SUPPORTED = 14,
            RFC_NOT_OWNER = 15,
            RFC_NOT_INITIALIZED = 16
        }

        public string XmlNodeName
        {
            get { return xmlNodeName; }
        }

        /// <summary>
        /// Writes attributes from the raw fields, not from expanded values. TraceLevel is omitted
        /// when 0 or below and CodePage when empty, so a task saved with an unset trace level reads
        /// back on a new task as -1.
        /// </summary>
        void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement(xmlNodeName);
            writer.WriteAttributeString("SAPSystem", sapsystem);
            writer.WriteAttributeString("Client", client);
            writer.WriteAttributeString("Language", language);
            writer.WriteAttributeString("User", user);
            writer.WriteAttributeString("Password", password);
            writer.WriteAttributeString("ApplicationServer", applicationServer);
            writer.WriteAttributeString("Function", function);

            if (traceLevel > 0) {
                writer.WriteAttributeString("TraceLevel", traceLevel.ToString(CultureInfo.InvariantCulture));
            }

            if (!string.IsNullOrEmpty(codePage)) {
                writer.WriteAttributeString("CodePage", codePage);
            }

            // Each section is written only when it has entries. XmlParse dispatches by element
            // name, so the sections read back in any order.
            if (InputParameters.Count > 0) {
                InputParameters.XmlCompile(writer, options);
            }
            if (InputTables.Count > 0) {
                InputTables.XmlCompile(writer, options);
            }
            if (OutputParameters.Count > 0) {
                OutputParameters.XmlCompile(writer, options);
            }
            if (OutputTables.Count > 0) {
                OutputTables.XmlCompile(writer, options);
            }
            writer.WriteEndElement();
        }

        void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator)
        {
            // GetAttribute returns an empty string for a missing attribute, so absent settings
            // become empty rather than keeping their current values, including the SAPSystem
            // default.
            sapsystem = xmlNavigator.GetAttribute("SAPSystem", "");
            client = xmlNavigator.GetAttribute("Client", "");
            language = xmlNavigator.GetAttribute("Language", "");
            user = xmlNavigator.GetAttribute("User", "");
            password = xmlNavigator.GetAttribute("Password", "");
            applicationServer = xmlNavigator.GetAttribute("ApplicationServer", "");
            function = xmlNavigator.GetAttribute("Function", "");
            // A present TraceLevel is parsed with the invariant culture and throws FormatException
            // if it is not an integer; an absent one leaves the current value.
            string traceLevel = xmlNavigator.GetAttribute("TraceLevel", "");
            if (!string.IsNullOrEmpty(traceLevel)) {
                this.traceLevel = Int32.Parse(traceLevel, CultureInfo.InvariantCulture);
            }
            codePage = xmlNavigator.GetAttribute("CodePage", "");

            foreach (XPathNavigator xmlChild in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
                // Child elements with any other name are ignored.
                switch (xmlChild.LocalName) {
                    case "InputParameters":
                        InputParameters.XmlParse(xmlChild);
                        break;
                    case "InputTables":
                        InputTables.XmlParse(xmlChild);
                        break;
                    case "OutputParameters":
                        OutputParameters.XmlParse(xmlChild);
                        break;
                    case "OutputTables":
                        OutputTables.XmlParse(xmlChild);
                        break;
                }
            }
        }
    }
}
