using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class ReturnTask : ValueBasedTask, ITask {
    public ReturnTask(Project project) : base("Return", project) {
    }

    /// <summary>
    /// Sets Break (and marks the scope returned) after the value is worked out, so the value task
    /// still runs, and returns that value to the caller.
    /// </summary>
    object ITask.Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      base.EnsureValueTask();

      object value = base.Value.Execute(scope);
      scope.Break = scope.returned = true;

      return value;
    }

    /// <summary>
    /// Left empty so that only the base element and the value are serialised, with no attributes of
    /// its own.
    /// </summary>
    protected override void XmlCompileCore(XmlWriter writer, 
                                           XmlSerializationOptions options) {
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
    }
  }
}
