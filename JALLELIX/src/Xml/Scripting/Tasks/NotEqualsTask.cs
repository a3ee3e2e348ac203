/*
 * Returns false when any later child's value compares equal to the first child's value, and true
 * otherwise. Later values are compared only with the first, so 1, 2, 2 yields true.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  [Serializable]
  public class NotEqualsTask : TaskCollection, ITask {
    public NotEqualsTask(Project project) : base("NotEquals", project) {
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      object value = this[0].Execute(scope);

      for(int i = 1; i < this.Count; i++) {
        if(CompareHelper.Compare(value, this[i].Execute(scope)) == 0) {
          return false;
        }
      }

      return true;
    }
  }
}
