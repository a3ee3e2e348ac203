/*
 * Compares exactly two child tasks through CompareHelper. It returns true when the first is less
 * than the second, and also when they compare equal if Equal is set. The Equal flag is written and
 * read as an attribute ahead of the base collection's content.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  [Serializable]
  public class LessTask : TaskCollection, ITask {
    bool equal;

    public LessTask(Project project) : base("Less", project) {
    }

    public bool Equal {
      get {
        return this.equal;
      }
      set {
        this.equal = value;
      }
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      // Any other child count, such as zero or three, throws before either child runs.
      if(this.Count != 2) {
        throw new InvalidOperationException(Strings.InvalidLessTaskStatement);
      }

      object value1 = this[0].Execute(scope);
      object value2 = this[1].Execute(scope);

      int compareResult = CompareHelper.Compare(value1, value2);
      // Any negative result counts as less, as CompareHelper passes through CompareTo results,
      // which for types such as Int16, Byte or Char are the difference.
      if(compareResult < 0) {
        return true;
      }

      // Example: values 3 and 3 give a compare result of 0, so they return true with Equal set and
      // false without it.
      if(this.Equal && (compareResult == 0)) {
        return true;
      }

      return false;
    }

    protected override void XmlCompileCore(XmlWriter writer,
                                           XmlSerializationOptions options) {
      // Must serialised irrespective of the options setting
      writer.WriteAttributeString("Equal", this.Equal.ToString());

      base.XmlCompileCore(writer, options);
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
      const string keyEqual = "Equal";

      string equal = xmlNavigator.GetAttribute(keyEqual, string.Empty);
      // A missing or empty attribute leaves Equal as it was, while text that is not true or false,
      // such as "yes", throws.
      if(!string.IsNullOrEmpty(equal)) {
        if(!Boolean.TryParse(equal, out this.equal)) {
          throw new ScriptingException(Strings.InvalidBooleanStatement);
        }
      }

      base.XmlParseCore(xmlNavigator);
    }
  }
}
