/*
 * Returns true as soon as one child's result converts to true, leaving later children unrun. With
 * no children, or none true, it returns false.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  [Serializable]
  public class OrTask : TaskCollection, ITask {
    public OrTask(Project project) : base("Or", project) {
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      foreach(ITask task in this) {
        if(Scope.ConvertToBoolean(task.Execute(scope))) {
          return true;
        }
      }

      return false;
    }
  }
}
