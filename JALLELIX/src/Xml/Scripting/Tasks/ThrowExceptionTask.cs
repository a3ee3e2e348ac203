/*
 * Always ends by throwing a plain Exception whose message comes from the value task's result. A
 * navigator gives its string value, and any other value is converted with the invariant culture,
 * where null gives an empty message.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class ThrowExceptionTask : ValueBasedTask, ITask {
    public ThrowExceptionTask(Project project) : 
      base("ThrowException", project) {
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      base.EnsureValueTask();

      object value = base.Value.Execute(scope);
      if(value is XPathNavigator) {
        throw new Exception(((XPathNavigator) value).Value);
      }

      throw new Exception(
        Convert.ToString(value, CultureInfo.InvariantCulture));
    }
  }
}
