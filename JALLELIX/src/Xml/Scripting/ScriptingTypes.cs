/*
 * Core types behind script execution: a per-scope variable store, the exception scripts raise,
 * XML-serializable templates and template lists, a base for tasks that wrap one value task, and
 * two property attributes. ScopeVariables keys Variable objects by name and can copy its contents
 * into a PropertyTable. Template and ValueBasedTask share one XmlParse/XmlCompile shape: each
 * reads or writes its own parts, then calls a virtual Core hook where subclasses add theirs.
 * CreateValueTask turns an XML element into one ITask: either a ValueTask built from plain text,
 * or a task the project builds from the first child element.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

namespace JALLELIX.Xml.Scripting
{
	/// <summary>
	/// Represents a instantiated scope.
	/// Contains and provides access to scope variables.
	/// </summary>
	public class ScopeVariables 
	{
		/// <summary>
		/// Scope handed to each Variable this store creates, recorded as that variable's declaring
		/// scope.
		/// </summary>
		private Scope scope;

		internal ScopeVariables(Scope scope)
		{
			this.scope = scope;
		}

		/// <summary>
		/// The new dictionary holds the same Variable objects as the source. Adding a name here
		/// leaves the source untouched, but assigning an existing name through the indexer changes
		/// the shared Variable seen by both stores.
		/// </summary>
		internal ScopeVariables(Scope scope, ScopeVariables variables)
		{
			this.scope = scope;
			list = new Dictionary<string, Variable>(variables.list);
		}

		public Scope Scope
		{
			get{return scope;}
		}

		public object this[string name]
		{
			// A missing name and a variable holding null both return null; Contains tells them
			// apart.
			get
			{
				Variable result = null;
				if (list.TryGetValue(name, out result)) {
					return result.Value;
				}
				return null;
			}
			// An existing variable is updated in place and keeps its original Scope. Only a new
			// name creates a Variable tied to this store's scope, and an empty name throws in the
			// Variable constructor.
			set
			{
				Variable val;
				if (list.TryGetValue(name, out val)) {
					val.Value = value;
					return;
				}
				val = new Variable(name, value, scope);
				list[name] = val;
			}
		}
		
		/// <summary>
		/// Determines whether the scope contains a variable.
		/// </summary>
		/// <param name="name">Variable name.</param>
		/// <returns>A indication if the scope contains the variable.</returns>
		public bool Contains(string name)
		{
			return this.list.ContainsKey(name);
		}
		
		/// <summary>
		/// Builds one PropertySpec per variable. Serializable values are stored as they are, under
		/// their runtime type. Other values are stored as their ToString text, typed string. A null
		/// value gets an object-typed spec and no table entry.
		/// </summary>
		public JALLELIX.PropertyBag.PropertyTable Copy()
		{
			// Copy a serializable copy of this object.
			JALLELIX.PropertyBag.PropertyTable table = new JALLELIX.PropertyBag.PropertyTable();
			
			foreach (Variable variable in list.Values) {
				if (variable.Value != null) {
					JALLELIX.PropertyBag.PropertySpec spec;
					Type varType = variable.Value.GetType();
					if (varType.IsSerializable) {
						spec = new JALLELIX.PropertyBag.PropertySpec(variable.Name, varType, "", "");
						table[variable.Name] = variable.Value;
					}
					else {
						spec = new JALLELIX.PropertyBag.PropertySpec(variable.Name, typeof(string));
						table[variable.Name] = variable.Value.ToString();
					}
					
					// Serializable types that are not primitive, array or enum, for example string
					// or DateTime, get ExpandableObjectConverter. Types such as int, arrays, enums
					// and values stored as text do not.
					if (varType.IsSerializable && !varType.IsPrimitive && !varType.IsArray && !varType.IsEnum) {
						spec.ConverterTypeName = typeof(System.ComponentModel.ExpandableObjectConverter).FullName;
					}
					table.Properties.Add(spec);
				}
				else {
					 table.Properties.Add(new JALLELIX.PropertyBag.PropertySpec(variable.Name, typeof(object), "", "", null));
				}
			}
			
			return table;
		}
		
		/// <summary>
		/// Name-to-Variable map using the default case-sensitive ordinal string comparer.
		/// </summary>
		private Dictionary<string, Variable> list = new Dictionary<string, Variable>();
	}

	/// <summary>
	/// Represents a scripting excetion.
	/// </summary>
	[Serializable()]
	public class ScriptingException : Exception
	{
		public ScriptingException() : base() {}
		public ScriptingException(string message) : base(message) {}
		public ScriptingException(string message, Exception innerException) : base(message, innerException) {}
		/// <summary>
		/// Serialization constructor, so the [Serializable] exception can be rebuilt after being
		/// serialized.
		/// </summary>
		protected ScriptingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
	
	/// <summary>
	/// Represents a reusable template.
	/// </summary>
	public class Template : IXmlSerializable
	{
		/// <summary>
		/// The element name is fixed here; the field is private and has no setter, so subclasses
		/// cannot change it.
		/// </summary>
		public Template()
		{
			xmlNodeName = "Template";
		}
		
		/// <summary>
		/// TemplateName.
		/// </summary>
		public string Name
		{
			get{return name;}
			set{name = value;}
		}
		
		/// <summary>
		/// Optional template category name.
		/// </summary>
		public string Category
		{
			get{return category;}
			set{category = value;}
		}
		
		public string Description
		{
			get{return description;}
			set{description = value;}
		}
		
		/// <summary>
		/// Template script.
		/// </summary>
		public string Script
		{
			get{return script;}
			set{script = value;}
		}
		
		public string EditorType
		{
			get{return editorType;}
			set{editorType = value;}
		}
		
		public string XmlNodeName
		{
			get{return xmlNodeName;}
		}
		
		protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
		{
			
		}
		
		protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
		{

		}
		
		/// <summary>
		/// GetAttribute returns empty strings, not null, for missing attributes. Description keeps
		/// the element's text, while Script keeps the whole Script element's outer XML, tag
		/// included, which XmlCompile writes back raw. If several Description or Script children
		/// exist, the last one wins.
		/// </summary>
		public void XmlParse(XPathNavigator xmlNavigator) 
		{
			if (xmlNavigator == null) {
				throw new ArgumentNullException("xmlNavigator");
			}
			
			name = xmlNavigator.GetAttribute("Name", "");
			editorType = xmlNavigator.GetAttribute("Type", "");
			category = xmlNavigator.GetAttribute("Category", "");
			
			foreach (XPathNavigator currentNav in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
				if (currentNav.LocalName == "Description") {
					description = currentNav.Value;
				}
				else if (currentNav.LocalName == "Script") {
					script = currentNav.OuterXml;
				}
			}
			
			// Runs after the base fields are set, so overrides can read them.
			XmlParseCore(xmlNavigator);
		}
		
		/// <summary>
		/// Name is always written. Type, Category and Description are written only when non-empty
		/// or when the Complete flag is set. The Core hook runs after the attributes and before any
		/// child element, so overrides can still add attributes.
		/// </summary>
		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			
			writer.WriteStartElement(xmlNodeName);
			writer.WriteAttributeString("Name", name);
			if (!string.IsNullOrEmpty(editorType) || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete) {
				writer.WriteAttributeString("Type", editorType);
			}
			if (!string.IsNullOrEmpty(category) || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete) {
				writer.WriteAttributeString("Category", category);
			}
			
			XmlCompileCore(writer, options);
			
			if (!string.IsNullOrEmpty(description) || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete) {
				writer.WriteElementString("Description", description);
			}
			// Writes the stored Script outer XML verbatim without escaping, so it must be
			// well-formed markup.
			writer.WriteRaw(script);
			writer.WriteEndElement();
		}
		
		private string name;
		private string category;
		private string description;
		private string script;
		private string editorType;
		private string xmlNodeName;
	}

    /// <summary>
    /// Represents a list of templates.
    /// </summary>
	public class TemplateList : XmlCollection<Template>
	{
		/// <summary>
		/// Collection of Template items serialized under a TemplateList element.
		/// </summary>
		public TemplateList() : base("TemplateList")
		{
		}
	}
	
	/// <summary>
	/// Represents value tasks with other fields.
	/// </summary>
	public class ValueBasedTask : IXmlSerializable
	{
		/// <summary>
		/// Both arguments are required; an empty node name throws ArgumentNullException just as
		/// null does.
		/// </summary>
		public ValueBasedTask(string xmlNodeName, Project project)
		{
			if (project == null) {
				throw new ArgumentNullException("project");
			}
			if (string.IsNullOrEmpty(xmlNodeName)) {
				throw new ArgumentNullException("xmlNodeName");
			}
			
			this.xmlNodeName = xmlNodeName;
			this.project = project;
		}
		
		protected Project Project 
		{
			get{return project;}
		}
		
		/// <summary>
		/// Value task.
		/// </summary>
		public ITask Value
		{
			get{return _value;}
			set{_value = value;}
		}

		public string XmlNodeName
		{
			get{return xmlNodeName;}
		}
		
		/// <summary>
		/// Throws ScriptingException when no value task has been assigned or parsed.
		/// </summary>
		protected void EnsureValueTask()
		{
			if (_value == null) {
				throw new ScriptingException("Value is null.");
			}
		}

		protected virtual void XmlParseCore(XPathNavigator xmlNavigator)
		{
		}

		protected virtual void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
		{
		}

		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null) {
				throw new ArgumentNullException("xmlNavigator");
			}
			
			// Cleared first, so if CreateValueTask throws, no task from an earlier parse remains.
			this._value = null;
			
			this._value = CreateValueTask(project, xmlNavigator);
			
			XmlParseCore(xmlNavigator);
		}

		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			
			writer.WriteStartElement(xmlNodeName);
			
			XmlCompileCore(writer, options);
			
			// With no value task, the element contains only what the Core hook wrote.
			if (this._value != null) {
				this._value.XmlCompile(writer, options);
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Creates a value task.
		/// </summary>
		/// <param name="project">Current project.</param>
		/// <param name="xmlNavigator">Xml for generating a value task.</param>
		/// <returns>Value task.</returns>
		public static ITask CreateValueTask(Project project, XPathNavigator xmlNavigator)
		{
			if (project == null) {
				throw new ArgumentNullException("project");
			}
			if (xmlNavigator == null) {
				throw new ArgumentNullException("xmlNavigator");
			}
			
			ITask result = null;
			XPathNodeIterator childNav = xmlNavigator.SelectChildren(XPathNodeType.Element);
			if (childNav.Count == 0 && xmlNavigator.Value.Length > 0) {
				result = new Xml.Scripting.Tasks.ValueTask{Text = xmlNavigator.Value};
			}
			else {
				foreach (XPathNavigator child in childNav) {
					result = project.CreateTask(child);
					break;
				}
			}
			
			return result;
		}
		
		private Project project;
		private ITask _value;
		private string xmlNodeName;
	}
	
	/// <summary>
	/// Represents a scripting variable.
	/// </summary>
	public class Variable
	{
		/// <summary>
		/// A null or empty name throws; value and scope may be null.
		/// </summary>
		internal Variable(string name, object value, Scope scope)
		{
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}
			
			this.name = name;
			this.val = value;
			this.scope = scope;
		}
		
		/// <summary>
		/// Indicates the scope where this variable declared.
		/// </summary>
		public Scope Scope
		{
			get{return scope;}
		}
		
		public string Name
		{
			get{return name;}
		}
		
		public object Value
		{
			get{return val;}
			set{this.val = value;}
		}
		
		private Scope scope;
		private string name;
		private object val;
	}
	
	/// <summary>
	/// Represents declaration of XPath.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class XPathSpecAttribute : Attribute
 	{
		public XPathSpecAttribute() {}
		public XPathSpecAttribute(bool expandable)
		{
			this.expandable = expandable;
		}
		
		public bool Expandable
		{
			get{return expandable;}
		}
		
		/// <summary>
		/// Defaults to false and has no setter, unlike VariableSpecAttribute, which defaults to
		/// true.
		/// </summary>
		private bool expandable;
 	}
	
	/// <summary>
	/// Represents declaration of a variable.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class VariableSpecAttribute: Attribute
 	{
		public VariableSpecAttribute() {}
		public VariableSpecAttribute(bool expandable)
		{
			this.expandable = expandable;
		}
		
		public bool Expandable
		{
			get{return expandable;}
			set{expandable = value;}
		}

		/// <summary>
		/// Starts true, so the parameterless constructor marks the property expandable unless the
		/// setter turns it off.
		/// </summary>
		private bool expandable = true;
 	}
}
