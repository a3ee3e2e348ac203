/*
 * Evaluates its value task once and writes that value into every node selected by the Node XPath,
 * after expanding the XPath through the scope. It then returns the value.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public sealed class SetTask : ValueBasedTask, ITask {
    string node;

    public SetTask(Project project) : base("Set", project) {
    }

    [XPathSpec(true)]
    public string Node {
      get {
        return node;
      }
      set {
        this.node = value;
      }
    }

    object ITask.Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }


      base.EnsureValueTask();
      object val = base.Value.Execute(scope);

      string expandedXPath = scope.ExpandValue(this.node);

      // When no node matches, nothing changes but the value is still returned. Each match receives
      // the same value through Scope.UpdateNodeValue.
      foreach(object node in scope.DataNode.Select(expandedXPath, 
              scope.NamespaceManager)) {
        Scope.UpdateNodeValue((XPathNavigator)node, val);
      }

      return val;
    }

    protected override void XmlCompileCore(XmlWriter writer,
                                           XmlSerializationOptions options) {
      writer.WriteAttributeString("Node", this.node);
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
      this.node = xmlNavigator.GetAttribute("Node", string.Empty);
    }
  }
}
