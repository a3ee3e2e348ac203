/*
 * Evaluates its value task in the given scope, stores the result in the scope's variables under
 * Name, and returns that same result. Only the Name attribute is read and written here.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public sealed class SetVariableTask : ValueBasedTask, ITask {
    string name;

    public SetVariableTask(Project project) : 
      base("SetVariable", project) {
    }

    [VariableSpec(false)]
    public string Name {
      get {
        return name;
      }
      set {
        name = value;
      }
    }

    object ITask.Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      base.EnsureValueTask();
      object val = base.Value.Execute(scope);

      // Adds a new variable or overwrites an existing one of the same name.
      scope.Variables[this.name] = val;

      return val;
    }

    protected override void XmlCompileCore(XmlWriter writer,
                                           XmlSerializationOptions options) {
      writer.WriteAttributeString("Name", this.name);
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
      // A missing Name attribute gives an empty string, so the value is then stored under that
      // empty name.
      this.name = xmlNavigator.GetAttribute("Name", string.Empty);
    }
  }
}
