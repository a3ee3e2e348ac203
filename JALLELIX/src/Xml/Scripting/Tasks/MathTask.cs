/*
 * Folds the results of its child tasks left to right with one operator, converting each result to
 * decimal using the invariant culture. The first value seeds the result and each later value is
 * combined with it, so Subtract over 10, 3 and 2 gives (10 - 3) - 2 = 5. With no children the
 * result is 0; with one child it is that converted value.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  [Serializable]
  public class MathTask : TaskCollection, ITask {
    MathOperator moperator;

    public MathTask(Project project) : base("Math", project) {
    }

    public MathOperator Operator {
      get {
        return this.moperator;
      }
      set {
        this.moperator = value;
      }
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      decimal result = 0;
      bool first = true;
      
      foreach(ITask task in this) {
        object value = task.Execute(scope);

        if(first) {
          result = Scope.ConvertToDecimal(value, 
                   System.Globalization.CultureInfo.InvariantCulture);
          first = false;
        }
        else {
          result = Calculate(result, Scope.ConvertToDecimal(value,
            System.Globalization.CultureInfo.InvariantCulture));
        }
      }

      return result;
    }

    private decimal Calculate(decimal val1, decimal val2) {
      switch(this.moperator) {
        case MathOperator.Add: 
          return val1 + val2;
        case MathOperator.Subtract: 
          return val1 - val2;
        case MathOperator.Multiply: 
          return val1 * val2;
        case MathOperator.Divide: 
          return val1 / val2;
        case MathOperator.Modulus: 
          return val1 % val2;
        case MathOperator.Maximum:
          return Math.Max(val1, val2);
        case MathOperator.Minimum: 
          return Math.Min(val1, val2);
        // The second operand is the number of decimal places, with its fraction dropped by the int
        // cast. Midpoints round to even, so 2.345 with 2 gives 2.34.
        case MathOperator.Round:
          return Math.Round(val1, (int)val2);
        case MathOperator.Power:
          // Goes through double, so the result can lose precision, and the cast back throws
          // OverflowException when the result exceeds the decimal range.
          return (decimal)Math.Pow((double)val1, (double)val2);
        default:
          throw new InvalidOperationException();
      }
    } 

    protected override void XmlCompileCore(XmlWriter writer, 
                                           XmlSerializationOptions options) {
      writer.WriteAttributeString("Operator", this.Operator.ToString());
      base.XmlCompileCore(writer, options);
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
      string attribVal = xmlNavigator.GetAttribute("Operator", string.Empty);
      // The operator name is matched without regard to case, and a missing attribute falls back to
      // Add.
      if(!string.IsNullOrEmpty(attribVal)) {
        this.Operator = (MathOperator)Enum.Parse(typeof(MathOperator), attribVal, true);
      }
      else {
        this.Operator = MathOperator.Add;
      }

      base.XmlParseCore(xmlNavigator);
    }

    public enum MathOperator {
      Add,
      Subtract,
      Multiply,
      Divide,
      Modulus,
      Maximum,
      Minimum,
      Round,
      Power
    }
  }
}
