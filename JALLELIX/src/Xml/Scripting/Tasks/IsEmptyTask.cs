/*
 * Reports whether the value task's result counts as empty. It tests in turn for null, an empty
 * string form, a DataTable with no rows, an iterator with no nodes, a navigator without child
 * elements and with empty text, and a zero-length array; anything else is not empty.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Data;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public sealed class IsEmptyTask : ValueBasedTask, ITask {
    public IsEmptyTask(Project project) : base("IsEmpty", project) {
    }

    object ITask.Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      base.EnsureValueTask();
      object val = base.Value.Execute(scope);
      if(val == null) {
        return true;
      }

      if(string.IsNullOrEmpty(val.ToString())) {
        return true;
      }

      DataTable dataTable = val as DataTable;
      if(dataTable != null && dataTable.Rows.Count == 0) {
        return true;
      }

      XPathNodeIterator iterator = val as XPathNodeIterator;
      if(iterator != null && iterator.Count == 0) {
        return true;
      }

      XPathNavigator navigator = val as XPathNavigator;
      if(navigator != null) {
        // A navigator that has child elements falls through to the later checks and so yields
        // false.
        if(!(bool) navigator.Evaluate("count(*) > 0")) {
          return string.IsNullOrEmpty(navigator.Value);
        }
      }

      Array array = val as Array;
      if(array != null && array.Length == 0) {
        return true;
      }

      return false;
    }
  }
}
