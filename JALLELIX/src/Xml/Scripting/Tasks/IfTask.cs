/*
 * Runs the first branch whose condition holds. The Then list is tested first, then each Else list
 * in stored order, and the chosen list's Run result becomes the task's result. XmlParse rebuilds
 * both from Then and Else child elements, and XmlCompile writes them back in the same shape.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  [Serializable]
  public class IfTask : ITask, IXmlSerializable {
    Project project;
    ConditionalTaskList than;
    ConditionalTaskListCollection elseIf = new ConditionalTaskListCollection();

    public IfTask(Project project) {
      // Creates an empty Then list at once, so Execute and XmlCompile have a list to use even
      // before XmlParse runs.
      this.project = project;
      this.than = new ConditionalTaskList(project);
    }

    public Project Project {
      get {
        return this.project;
      }
    }

    public ConditionalTaskList Than {
      get {
        return this.than;
      }
    }

    /// <summary>
    /// Returns the live collection, so items added here are tested by Execute and written by
    /// XmlCompile.
    /// </summary>
    public IList<ConditionalTaskList> ElseIf {
      get {
        return this.elseIf;
      }
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      if(this.than.Condition.IsValid(scope)) {
        return this.than.Tasks.Run(scope);
      }

      // Reached only when the Then condition fails. The first valid Else wins and later ones are
      // not tested; with no valid branch the result is null.
      foreach(ConditionalTaskList item in this.elseIf) {
        if(item.Condition.IsValid(scope)) {
          return item.Tasks.Run(scope);
        }
      }
      return null;
    }

    public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
      if(writer == null) {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("If");

      //---------------------------------------------------------------------
      // Write the then statement
      //--------------------------------------------------------------------- 
      writer.WriteStartElement("Then");
      this.than.XmlCompile(writer, options);
      writer.WriteEndElement();

      //---------------------------------------------------------------------
      // Write any Else conditions
      //--------------------------------------------------------------------- 
      foreach(ConditionalTaskList item in this.elseIf) {
        writer.WriteStartElement("Else");
        item.XmlCompile(writer, options);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    public void XmlParse(XPathNavigator xmlNavigator) {
      if(xmlNavigator == null) {
        throw new ArgumentNullException("xmlNavigator");
      }

      // Resetting first lets the null check below catch input with no Then element. Elements with
      // other names are skipped, and if several Then elements appear, the last one is kept.
      this.than = null;
      this.elseIf.Clear();

      XPathNodeIterator childNodes =
        xmlNavigator.SelectChildren(XPathNodeType.Element);

      foreach(XPathNavigator childNode in childNodes) {
        if(childNode.LocalName.Equals("Then")) {
          this.than = new ConditionalTaskList(this.project);
          this.than.XmlParse(childNode);
        }
        else if(childNode.LocalName.Equals("Else")) {
          ConditionalTaskList conditional =
            new ConditionalTaskList(this.project);
          conditional.XmlParse(childNode);
          this.elseIf.Add(conditional);
        }
      }

      if(this.than == null) {
        throw new InvalidOperationException(Strings.InvalidIfStatement);
      }
    }
  }
}
