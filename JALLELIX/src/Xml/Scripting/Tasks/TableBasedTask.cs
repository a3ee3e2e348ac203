/*
 * Holds the settings shared by table-filling tasks and serialises them, while each subclass
 * supplies the work. Calls through ITask reach the abstract Execute, and the IXmlSerializable
 * methods wrap XmlCompileCore in an element named by the constructor's node name and hand parsing
 * to XmlParseCore. Subclasses override the Core methods and call the base versions to keep Into,
 * TemplatePath, Columns and Perform. Columns and Perform are created lazily and tied to the same
 * project as the task.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  /// <summary>
  /// Base for tasks that fill a table under Into from a template, with optional column mappings and
  /// a Perform task list. Columns and Tasks are made only when first used.
  /// </summary>
  public abstract class TableBasedTask : ITask {
    Project project;
    string into;
    string templatePath;
    ColumnCollection<ColumnMapping> columns;
    string variableNamingPrefix;
    TaskCollection tasks;
    string xmlNodeName;

    protected abstract object Execute(Scope scope);

    protected TableBasedTask(Project project, string xmlNodeName) {
      // The project is checked here because the lazily made Columns and Perform collections
      // receive it; xmlNodeName is not checked.
      if(project == null) {
        throw new ArgumentNullException("project");
      }

      this.project = project;
      this.xmlNodeName = xmlNodeName;
    }

    protected Project Project {
      get {
        return this.project;
      }
    }

    [XPathSpec(true)]
    public string Into {
      get {
        return this.into;
      }
      set {
        this.into = value;
      }
    }

    [XPathSpec(true)]
    public string TemplatePath {
      get {
        return this.templatePath;
      }
      set {
        this.templatePath = value;
      }
    }

    public ColumnCollection<ColumnMapping> Columns {
      get {
        if(this.columns == null) {
          this.columns = 
            new ColumnCollection<ColumnMapping>(this.project, "Columns");
        }
        return this.columns;
      }
    }

    public string VariableNamingPrefix {
      get {
        return this.variableNamingPrefix;
      }
      set {
        this.variableNamingPrefix = value;
      }
    }

    public TaskCollection Tasks {
      get {
        if(this.tasks == null) {
          this.tasks = new TaskCollection("Perform", this.project);
        }
        return this.tasks;
      }
    }

    /// <summary>
    /// Implemented explicitly so that the ITask entry point forwards to the protected abstract
    /// Execute that each subclass overrides.
    /// </summary>
    object ITask.Execute(Scope scope) {
      return this.Execute(scope);
    }

    public string XmlNodeName {
      get {
        return this.xmlNodeName;
      }
    }

    protected virtual void XmlCompileCore(XmlWriter writer,
                                          XmlSerializationOptions options) {
      // Both attributes are written on every call, even when they hold null or an empty string.
      writer.WriteAttributeString("Into", this.into);
      writer.WriteAttributeString("TemplatePath", this.templatePath);

      // An untouched Columns or Perform is left out of the output unless Complete is requested;
      // using the getters would create them.
      if(this.columns != null || 
        XmlSerializationOptions.Complete == 
          (options & XmlSerializationOptions.Complete)) {
        this.Columns.XmlCompile(writer, options);
      }

      if(this.tasks != null ||
        XmlSerializationOptions.Complete ==
          (options & XmlSerializationOptions.Complete)) {
        this.Tasks.XmlCompile(writer, options);
      }
    }

    void IXmlSerializable.XmlCompile(XmlWriter writer,
                                     XmlSerializationOptions options) {
      // The element name comes from the constructor, so the same code writes each subclass under
      // its own name.
      writer.WriteStartElement(this.xmlNodeName);
      this.XmlCompileCore(writer, options);
      writer.WriteEndElement();
    }

    protected virtual void XmlParseCore(XPathNavigator xmlNavigator) {
      // A missing attribute is stored as an empty string rather than null.
      this.into = xmlNavigator.GetAttribute("Into", string.Empty);
      this.templatePath = xmlNavigator.GetAttribute("TemplatePath", string.Empty);

      // Reset so that elements which are absent from this document end up null and are skipped
      // again by XmlCompileCore.
      this.columns = null;
      this.tasks = null;

      XPathNodeIterator childNodes =
        xmlNavigator.SelectChildren(XPathNodeType.Element);

      // Children other than Columns and Perform are ignored; a repeated Columns or Perform element
      // is parsed into the same collection again, since the getter returns the one already made.
      foreach(XPathNavigator childNode in childNodes) {
        if(childNode.LocalName == "Columns") {
          this.Columns.XmlParse(childNode);
        }
        else if(childNode.LocalName == "Perform") {
          this.Tasks.XmlParse(childNode);
        }
      }
    }

    void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
      this.XmlParseCore(xmlNavigator);
    }
  }
}
