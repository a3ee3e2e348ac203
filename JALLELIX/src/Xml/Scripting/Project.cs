/*
 * Holds a script's task tree and the table that maps task aliases to types, builds that tree from
 * XML, and runs it against an XPath data node. A static table of built-in aliases is copied into
 * each instance, so RegisterTask and Using elements change only that project. Parsing walks child
 * elements: Using entries extend the table and are remembered, and every other element becomes a
 * task through CreateTask, whose TaskCreated event can replace the result. Run builds a Scope from
 * variables and imports, hands off to a DebugThread found in the thread's "_DEBUGGER" slot, and
 * traces start and end. Cloning writes the project to XML and reads it back into a fresh instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;

using JALLELIX.Xml.Scripting.Debugger;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.Xml.Scripting.Tasks.File;
using JALLELIX.Xml.Scripting.Tasks.String;
using JALLELIX.Xml.Scripting.Tasks.Mail;
using JALLELIX.Xml.Scripting.Tasks.WebInvoke;
using JALLELIX.Xml.Scripting.Tasks.Sql;
using System.Security.Permissions;
namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// Represents a script that is able to be compiled into XML that can be executed by the scripting runtime.
    /// </summary>
    /// <example>
    /// The following demonstrates how to construct a simple script, compile it into XML, then execute it with the scripting runtime.
    /// <source>
    /// // Construct our script.
    /// Project script = new Project("HelloWorld");
    /// script.Tasks.Add(new DebugOutputTask("Hello, World!"));
    /// 
    /// // Compile our script into an XML document.
    /// XmlDocument scriptDoc = script.XmlCompile();
    /// 
    /// // Run our script.
    /// script.Run(scriptDoc);
    ///  </source>
    /// </example>
    /// <example>
    /// The following uses X# (Actually the X# compiler is coming very soon, so this is subject to change) to construct the same "Hello, World!" example.
    /// <source>
    /// <![CDATA[
    /// <Project Name="Hello, World!" xmlns="http://www.w3.org/1999/XSL/Transform">
    ///		<DebugOutput Message="Hello, World!" />
    /// </Project>
    /// ]]>
    ///  </source>
    /// </example>
    [Serializable]
    public class Project : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Built-in alias to assembly-qualified type name table, filled once by the static
        /// constructor and used as the seed for every instance's registeredTasks.
        /// </summary>
        private static Dictionary<string, string> internalTasks;

        /// <summary>
        /// Fallback name given at construction; the Name getter returns it whenever the parsed name
        /// is null or empty.
        /// </summary>
        private string constructedName;
        private string name;
        /// <summary>
        /// Null until DebugMode is first read; after that the cached answer is kept for the life of
        /// the instance.
        /// </summary>
        private bool? debugMode;
        private System.Diagnostics.TraceSource trace;


        private TaskCollection taskList;

        /// <summary>
        /// This project's own alias table, copied from internalTasks in the constructor, so
        /// registrations here never reach internalTasks or other projects.
        /// </summary>
        private Dictionary<string, string> registeredTasks;
        /// <summary>
        /// Stays null until ImportedProjects is read or Clone copies a non-empty table; Run passes
        /// it to Scope as it stands, null included.
        /// </summary>
        private Dictionary<string, Project> importedProjects;
        /// <summary>
        /// Class constructor.
        /// </summary>
        static Project()
        {
            // Each alias may be registered only once, because Dictionary.Add throws
            // ArgumentException on a duplicate key, which would make the type initializer fail.
            internalTasks = new Dictionary<string, string>();

            RegisterInternalTask("Value", typeof(ValueTask));
            RegisterInternalTask("And", typeof(AndTask));
            RegisterInternalTask("Or", typeof(OrTask));
            RegisterInternalTask("Equals", typeof(EqualsTask));
            RegisterInternalTask("SetVariable", typeof(SetVariableTask));
            RegisterInternalTask("DebugOutput", typeof(DebugOutputTask));
            RegisterInternalTask("If", typeof(IfTask));
            RegisterInternalTask("Contents", typeof(ContentsTask));
            RegisterInternalTask("NotEquals", typeof(NotEqualsTask));
            RegisterInternalTask("Insert", typeof(InsertTask));
            RegisterInternalTask("Copy", typeof(CopyTask));
            RegisterInternalTask("Delete", typeof(DeleteTask));
            RegisterInternalTask("ForEach", typeof(ForEachTask));
            RegisterInternalTask("Break", typeof(BreakTask));
            RegisterInternalTask("Math", typeof(MathTask));
            RegisterInternalTask("Greater", typeof(GreaterTask));
            RegisterInternalTask("Less", typeof(LessTask));
            RegisterInternalTask("GetProperty", typeof(GetPropertyTask));
            RegisterInternalTask("Set", typeof(SetTask));
            RegisterInternalTask("SqlExec", typeof(SqlExecTask));
            RegisterInternalTask("SqlInsert", typeof(SqlInsertTask));
            RegisterInternalTask("SqlUpdate", typeof(SqlUpdateTask));
            RegisterInternalTask("SqlDelete", typeof(SqlDeleteTask));
            RegisterInternalTask("SqlSelect", typeof(SqlSelectTask));
            RegisterInternalTask("IsEmpty", typeof(IsEmptyTask));
            RegisterInternalTask("File", typeof(FileTask));
            RegisterInternalTask("WriteLine", typeof(WriteLineTask));
            RegisterInternalTask("Select", typeof(SelectTask));
            RegisterInternalTask("SubString", typeof(SubString));
            RegisterInternalTask("StringPadding", typeof(StringPadding));
            RegisterInternalTask("StringReplace", typeof(StringReplace));
            RegisterInternalTask("String", typeof(Tasks.String.String));
            RegisterInternalTask("Regex", typeof(Regex));
            RegisterInternalTask("Character", typeof(CharacterTask));
            RegisterInternalTask("Not", typeof(NotTask));
            RegisterInternalTask("StringConcat", typeof(StringConcat));
            RegisterInternalTask("StringJoin", typeof(StringJoin));
            RegisterInternalTask("Mail", typeof(MailTask));
            RegisterInternalTask("Transform", typeof(TransformTask));
            RegisterInternalTask("WebInvoke", typeof(WebInvokeTask));
            RegisterInternalTask("StringTrim", typeof(StringTrim));
            RegisterInternalTask("BrowseTable", typeof(BrowseTableTask));
            RegisterInternalTask("EditTable", typeof(EditTableTask));
            RegisterInternalTask("RegisterNamespace", typeof(RegisterNamespaceTask));
            RegisterInternalTask("ThrowException", typeof(ThrowExceptionTask));
            RegisterInternalTask("Date", typeof(DateTask));
            RegisterInternalTask("CallImportedProject", typeof(CallImportedProject));
            RegisterInternalTask("BAPI", typeof(Tasks.SAP.BAPITask));
            RegisterInternalTask("While", typeof(WhileTask));
            RegisterInternalTask("Group", typeof(GroupTask));
            RegisterInternalTask("ReadLines", typeof(ReadLinesTask));
            RegisterInternalTask("Evaluate", typeof(EvaluateTask));
            RegisterInternalTask("DateTimeAdd", typeof(DateTimeAddTask));
            RegisterInternalTask("DateTimeDifference", typeof(DateTimeDifferenceTask));
            RegisterInternalTask("DateTimePart", typeof(DateTimePartTask));
            RegisterInternalTask("FileExist", typeof(FileExistTask));
            RegisterInternalTask("TimeSpan", typeof(TimeSpanTask));
            RegisterInternalTask("Max", typeof(MaxTask));
            RegisterInternalTask("Min", typeof(MinTask));
            RegisterInternalTask("Count", typeof(CountTask));
            RegisterInternalTask("Sum", typeof(SumTask));
            RegisterInternalTask("Command", typeof(CommandTask));
            RegisterInternalTask("WriteFtpFile", typeof(WriteFtpFileTask));
            RegisterInternalTask("Hash", typeof(HashTask));
            RegisterInternalTask("Try", typeof(Try));
            RegisterInternalTask("Return", typeof(ReturnTask));
        }

        private static void RegisterInternalTask(string name, Type task)
        {
            // Stores the assembly-qualified name, so CreateTask can later load the type with
            // Type.GetType without knowing its assembly.
            internalTasks.Add(name, task.AssemblyQualifiedName);
        }

        private static void RegisterInternalTask(string name, string task)
        {
            internalTasks.Add(name, task);
        }


        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <remarks>This defaults the XmlNodeName to the string "Project"</remarks>
        public Project()
            :
            this("Project") { }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <remarks>This defaults the script Name to the string "&lt;Unnamed&gt;"</remarks>
        public Project(string xmlNodeName)
            :
            this(xmlNodeName, null) { }


        /// <summary>
        /// Class constructor.
        /// </summary>
        public Project(string xmlNodeName, string name)
        {
            // Copying the static table lets RegisterTask add aliases to this project only.
            registeredTasks = new Dictionary<string, string>(internalTasks);
            taskList = new TaskCollection(xmlNodeName, this);

            // For example, both null and "" give "<Unnamed>", which the Name getter returns until
            // XmlParse reads a non-empty Name attribute.
            if (string.IsNullOrEmpty(name))
            {
                constructedName = "<Unnamed>";
            }
            else
                this.constructedName = name;
        }

        ///<summary> 
        ///Name of project. 
        ///</summary> 
        public virtual string Name
        {
            get
            {
                // A Name attribute that is missing or empty after XmlParse leaves the name empty,
                // so the constructor's name (or "<Unnamed>") is returned.
                if (string.IsNullOrEmpty(this.name))
                    return constructedName;
                else
                    return name;
            }
            protected set
            {
                name = value;
            }
        }
        /// <summary>
        /// If true, the script will be run under the help of a debugger
        /// </summary>
        public bool DebugMode
        {
            get
            {
                if (!debugMode.HasValue)
                {
                    // The project counts as debugged when the calling thread's "_DEBUGGER" slot
                    // holds a DebugThread; the result is cached, so later changes to that slot are
                    // not seen here.
                    LocalDataStoreSlot ds = Thread.GetNamedDataSlot("_DEBUGGER");
                    debugMode = Thread.GetData(ds) is DebugThread;

                }
                return debugMode.Value;
            }
        }
        public TraceSource Trace
        {
            get
            {
                if (this.trace == null)
                {
                    // This is created on first use. Listeners configured for the
                    // "JALLELIX.Xml.Scripting" source apply to every project's events (30300 for
                    // run start and end, 30200 for debug log).
                    this.trace = new TraceSource("JALLELIX.Xml.Scripting");
                }
                return this.trace;
            }
        }
        /// <summary>
        /// List of top level tasks for the script.
        /// </summary>
        public TaskCollection Tasks
        {
            get
            {
                return taskList;
            }
        }
        /// <summary>
        /// Runs the script with a null context bound to the "." XPath token.
        /// </summary>
        /// <param name="dataNode">Context to pass into script execution.</param>
        /// <returns>A new scope with payload.</returns>
        public Scope Run(IXPathNavigable dataNode)
        {
            // Passes no imports and turns on the debugger check; unlike the three-argument
            // overload it does not reject a null dataNode.
            return Run(null, dataNode, null, true);
        }

        /// <summary>
        /// Runs the script with a null context bound to the "." XPath token.
        /// </summary>
        /// <param name="dataNode"> Context to pass into script execution.</param>
        /// <returns>A new scope with payload.</returns>
        public Scope Run(IDictionary variables, IXPathNavigable dataNode)
        {
            return Run(variables, dataNode, null);
        }

        public Scope Run(IDictionary variables, IXPathNavigable dataNode, IDictionary<string, Project> importedProjects)
        {
            // This public overload rejects a null data node before anything is traced or run.
            if (dataNode == null)
            {
                throw new ArgumentNullException("dataNode");
            }
            return Run(variables, dataNode, importedProjects, true);
        }

        /// <summary>
        /// Core run path; debuggerCheck is true on entry from the public overloads and false on the
        /// call back from a debugger, which stops the hand-off from repeating.
        /// </summary>
        private Scope Run(IDictionary variables, IXPathNavigable dataNode, IDictionary<string, Project> importedProjects, bool debuggerCheck)
        {
            Stopwatch s = new Stopwatch();
            try
            {
                // Start and end events share id 30300; the finally block logs the end even when a
                // task throws, with the elapsed time up to that point.
                Trace.TraceEvent(TraceEventType.Information, 30300, "Script {0} execution started.", this.Name);
                s.Start();

                if (debuggerCheck)
                {
                    LocalDataStoreSlot ds = Thread.GetNamedDataSlot("_DEBUGGER");
                    DebugThread dt = null;
                    if (ds != null)
                    {
                        dt = Thread.GetData(ds) as DebugThread;
                        if ((dt != null) && debuggerCheck)
                        {
                            // Hands the run to the project returned by the debugger's Attach,
                            // passing false so that run goes straight to the Scope path; the outer
                            // call still logs its own start and end, so a debugged run writes two
                            // pairs of events.
                            return dt.Attach(this).Run(variables, dataNode, importedProjects, false);
                        }
                    }
                }

                // The scope begins with this project's own imports, which may be null.
                Scope scope = new Scope(dataNode,this.importedProjects);

                if (variables != null)
                {
                    //transfer the custom variables to the scope
                    foreach (object varKey in variables.Keys)
                    {
                        // Keys are turned into strings, so keys 1 and "1" hit the same variable
                        // and the one enumerated later wins.
                        scope.Variables[varKey.ToString()] = variables[varKey];
                    }
                }

                if (importedProjects != null)
                {
                    //Load up any parent imports
                    foreach( KeyValuePair<string,Project> pair in importedProjects)
                    {
                        // Imports passed by the caller never replace an entry the scope already
                        // has, so this project's own imports win on a name clash.
                        if(!scope.ImportedProjects.ContainsKey(pair.Key))
                            scope.ImportedProjects.Add(pair.Key, pair.Value);
                    }
                }

                // The value returned by the top-level task list becomes the scope's ReturnValue,
                // and the whole scope is handed back to the caller.
                scope.ReturnValue = this.taskList.Run(scope);

                return scope;
            }
            finally
            {
                s.Stop();
                Trace.TraceEvent(TraceEventType.Information, 30300, "Script {0} execution completed in {1}", this.Name, s.Elapsed);
            }
        }


        /// <summary>
        /// Registers a scripting task for later use inside the script.
        /// </summary>
        /// <param name="name">The alias of the task.</param>
        /// <param name="task">The task type.</param>
        public void RegisterTask(string name, Type task)
        {
            // Registering the same alias again with the same type does nothing; a different type
            // for an existing alias, built-in ones included, throws ScriptingException.
            if (registeredTasks.ContainsKey(name))
            {
                string assemblyQualifiedName = registeredTasks[name];
                if (task.AssemblyQualifiedName != assemblyQualifiedName)
                {
                    throw new ScriptingException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            Strings.TaskAlreadyRegistered,
                            name
                       )
                    );
                }
            }
            else
            {
                // Stores the assembly-qualified name, the same form the static table uses, so
                // later duplicate checks compare like with like.
                registeredTasks.Add(name, task.AssemblyQualifiedName);
            }
        }
        public void RegisterTask(string name, string task)
        {
            if (registeredTasks.ContainsKey(name))
            {
                string assemblyQualifiedName = registeredTasks[name];
                // The check is exact string equality, so the same type written in another form
                // (for example without version details) counts as a conflict.
                if (task != assemblyQualifiedName)
                {
                    throw new ScriptingException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            Strings.TaskAlreadyRegistered,
                            name
                       )
                    );
                }
            }
            else
            {
                registeredTasks.Add(name, task);
            }
        }

        /// <summary>
        /// Retrieves a dictionary of all registered tasks and their type names.
        /// </summary>
        public IDictionary<string, string> GetRegisteredTasks()
        {
            // Returns a copy, so changing the result does not change this project's table.
            return new Dictionary<string, string>(registeredTasks);
        }

        /// <summary>
        /// Creates a new instance of any registered script task.
        /// </summary>
        /// <param name="name">The qualified name of the task.</param>
        public ITask CreateTask(string name)
        {

            string assemblyQualifiedName = null;
            // The alias must match exactly, with default case-sensitive string comparison; unknown
            // names throw ScriptingException.
            if (!registeredTasks.TryGetValue(name, out assemblyQualifiedName))
            {
                throw new ScriptingException(
                    string.Format(
                         CultureInfo.CurrentCulture,
                         Strings.TaskNotRegisted,
                         name));
            }

            // throwOnError is true, so a registered name whose type cannot be loaded throws here
            // rather than returning null.
            Type t = Type.GetType(assemblyQualifiedName, true);
            object o = null;


            // Only public constructors are considered, and only a parameterless one or one taking
            // a single Project counts; each matching one is invoked, and o keeps the instance from
            // the last match in GetConstructors order.
            foreach (ConstructorInfo ci in t.GetConstructors())
            {
                ParameterInfo[] pis = ci.GetParameters();
                if (pis.Length == 0)
                {
                    o = ci.Invoke(null);
                }
                else if ((pis.Length == 1) && (pis[0].ParameterType == typeof(Project)))
                {
                    o = ci.Invoke(new object[] { this });
                }

            }




            // Thrown when the type has no public parameterless or Project-only constructor.
            if (o == null)
            {
                throw new ScriptingException(string.Format(CultureInfo.CurrentCulture, Strings.TaskConstructorNotFound, name));
            }

            ITask task = o as ITask;
            // The type is loaded and built before this check, so a type that does not implement
            // ITask is only found out once it has been constructed.
            if (task == null)
            {
                throw new ScriptingException(
                    string.Format(
                         CultureInfo.CurrentCulture,
                         Strings.TaskDoesNotSupportITask,
                         name));
            }

            return task;
        }

        public ITask CreateTask(XPathNavigator xmlNavigator)
        {
            // The element's local name is the alias, so its namespace plays no part in choosing
            // the task type.
            ITask task = this.CreateTask(xmlNavigator.LocalName);
            // The task parses its own element before TaskCreated runs, so handlers see a fully
            // read task.
            task.XmlParse(xmlNavigator);
            if (this.TaskCreated != null)
                task = this.TaskCreated(xmlNavigator, task);
            return task;
        }

        /// <summary>
        /// Allows a consumer to process further actions on a task.
        /// </summary>
        public event TaskCreatedHandler TaskCreated;


        [Obsolete("Use TaskCollection.Load instead")]
        internal void LoadTaskList(XPathNavigator xmlNavigator, TaskCollection taskCollection)
        {
            // Both the target collection and the recorded Using directives are cleared, so loading
            // replaces earlier content rather than adding to it.
            taskCollection.Clear();
            this.usingDirectives.Clear();

            foreach (XPathNavigator childTaskNode in xmlNavigator.SelectChildren(XPathNodeType.Element))
            {
                // Child elements are handled in document order, so a Using element must come
                // before any task element that uses its alias.
                if (childTaskNode.LocalName.Equals("Using"))
                {

                    string name = childTaskNode.GetAttribute("Name", "");
                    string type = childTaskNode.GetAttribute("Type", "");
                    // The type is loaded with throwOnError, so an unloadable Type attribute stops
                    // the whole load with an exception.
                    Type taskType = System.Type.GetType(type, true);

                    // Goes through RegisterTask, so an alias already bound to another type (a
                    // built-in one included) throws ScriptingException.
                    this.RegisterTask(name, taskType);
                    UsingDirectiveInfo di = new UsingDirectiveInfo();
                    di.Name = name;
                    di.Type = type;
                    // Recorded so that XmlCompileCore can write the Using element back out.
                    usingDirectives.Add(di);
                }
                else
                {
                    ITask childTask = this.CreateTask(childTaskNode);
                    taskCollection.Add(childTask);
                }
            }
        }

        /// <summary>
        /// Returns a debug log entry back to the host.
        /// </summary>
        /// <param name="logEntry">Log entry object</param>
        /// <remarks>Log entry objects will usually be objects that return user friendly values when ToString() is called.</remarks>
        protected virtual void OnDebugLog(object logEntry)
        {
            // Each entry goes both to this project's trace source (event 30200) and to
            // System.Diagnostics.Trace under the category "XmlScript".
            Trace.TraceEvent(TraceEventType.Information, 30200, "Debug log : {0}", logEntry);
            System.Diagnostics.Trace.WriteLine(logEntry, "XmlScript");
        }

        internal void Debug(object logEntry)
        {
            OnDebugLog(logEntry);
        }

        /// <summary>
        /// Name of the XML Element that this Script becomes when serialized to XML
        /// </summary>
        public string XmlNodeName
        {
            get
            {
                // The element name is kept on the task collection rather than in a field of the
                // project.
                return taskList.XmlNodeName;
            }
            set
            {
                taskList.XmlNodeName = value;
            }
        }

        public Dictionary<string, Project> ImportedProjects
        {
            get
            {
                if (this.importedProjects == null)
                {
                    // Created on first read, so reading this property makes Run pass a non-null
                    // table to Scope.
                    this.importedProjects = new Dictionary<string, Project>();
                }
                return this.importedProjects;
            }
        }

        private class UsingDirectiveInfo
        {
            public string Name;
            public string Type;
        }

        /// <summary>
        /// Using directives read by LoadTaskList, kept in document order for writing back out.
        /// </summary>
        List<UsingDirectiveInfo> usingDirectives = new List<UsingDirectiveInfo>();


        protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // Using elements are written before any task, so parsing the output registers each
            // alias before a task that uses it is created.
            foreach (UsingDirectiveInfo usdi in this.usingDirectives)
            {
                writer.WriteStartElement("Using");
                writer.WriteAttributeString("Name", usdi.Name);
                writer.WriteAttributeString("Type", usdi.Type);
                writer.WriteEndElement();
            }

            foreach (ITask task in this.taskList)
            {
                task.XmlCompile(writer, options);
            }
        }


        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteStartElement(this.taskList.XmlNodeName);
            // Writes the parsed name field, not the Name property, so the constructor's fallback
            // name is not written.
            writer.WriteAttributeString("Name", name);
            XmlCompileCore(writer, options);
            writer.WriteEndElement();
        }


        protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.LoadTaskList(xmlNavigator, this.taskList);
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
            {
                throw new ArgumentNullException("xmlNavigator");
            }
            // The element's local name becomes this project's XmlNodeName, so a later XmlCompile
            // writes the same element name.
            XmlNodeName = xmlNavigator.LocalName;

            // GetAttribute returns an empty string when the attribute is absent, which makes Name
            // fall back to the constructor's name.
            this.name = xmlNavigator.GetAttribute("Name", "");
            this.XmlParseCore(xmlNavigator);
        }

       
        public bool Equals(Project project)
        {
            if (this == project) return true;
            if (project == null) return false;

            // Two projects are equal when their task collections are equal; names, imports and
            // Using directives are not compared.
            return this.Tasks.Equals(project.Tasks);
        }

        public override bool Equals(object obj)
        {
            Project proj = obj as Project;
            if (proj != null)
            {
                return this.Equals(proj);
            }
            // For a non-Project argument this falls back to object reference equality.
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected virtual Project CreateInstance()
        {
            // Virtual so subclasses can clone into their own type; only the element name is
            // carried, and the rest comes from the XML round trip in Clone.
            return new Project(this.taskList.XmlNodeName);
        }

        public virtual Project Clone()
        {
            return this.Clone(null);
        }

        public virtual Project Clone( TaskCreatedHandler taskCreated)
        {
            Project p = CreateInstance();
            // The handler is attached before the copy is rebuilt from XML, so it sees any tasks
            // created through CreateTask while the copy is rebuilt.
            if (taskCreated != null)
                p.TaskCreated += taskCreated;
            // When there are no imports the copy's field stays null and is created on first use.
            if (this.importedProjects != null && this.importedProjects.Count > 0)
            {
                //Cloning the dictionary will result in us copying the reference to the imports.
                p.importedProjects = new Dictionary<string, Project>(ImportedProjects);
            }
            
            // The copy is built by writing this project to XML and reading it back into the new
            // instance, so only state that appears in the XML is carried over.
            XmlHelper.Deserialize(XmlHelper.Serialize(this), p);
            return p;
        }

        object ICloneable.Clone()
        {
            // The non-generic ICloneable call returns the same object as the public Clone with no
            // TaskCreated handler.
            return this.Clone();
        }
    }
}
