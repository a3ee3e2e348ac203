/*
 * Combines all child results with AND and returns the negation, so it is false only when every
 * child is true. With no children it returns false.
 */
using JALLELIX.Xml.Scripting;

using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class NotTask : TaskCollection, ITask {
    public NotTask(Project project) : base("Not", project) {
    }

    public object Execute(Scope scope) {
      bool not = true;
      
      foreach(ITask task in this) {
        object value = task.Execute(scope);
        not &= Scope.ConvertToBoolean(value);
      }

      return !not;
    }
  }
}
