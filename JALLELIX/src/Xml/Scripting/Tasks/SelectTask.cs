/*
 * Runs an XPath query against the scope's data node and returns either the matching nodes or one
 * aggregate over them. Execute expands Node through the scope, selects with the scope's namespace
 * manager, and then chooses the result by AggregateFunction: the iterator itself, the match count,
 * or the decimal maximum, minimum or sum of the node values. XmlParse reads the Node and
 * Aggregation attributes, and XmlCompile writes them back as a Select element.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class SelectTask : ITask {
    string node;
    AggregateFunctions aggFunction;

    public SelectTask() {
    }

    [XPathSpec(true)]
    public string Node {
      get {
        return node;
      }
      set {
        node = value;
      }
    }

    public AggregateFunctions AggregateFunction {
      get {
        return aggFunction;
      }
      set {
        aggFunction = value;
      }
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      // Node may be empty only when an aggregate is set; even then an empty path is passed to
      // Select.
      if(string.IsNullOrEmpty(this.node) && 
        (AggregateFunctions.None == this.aggFunction)) {
        throw new ArgumentException(Strings.RequiredNodeAttributeMissing);
      }

      string expandedXPath = scope.ExpandValue(this.node);

      XPathNodeIterator resultIterator = scope.DataNode.Select(expandedXPath, scope.NamespaceManager);

      if(resultIterator != null) {
        switch(AggregateFunction) {
          case AggregateFunctions.None:
            return resultIterator;

          case AggregateFunctions.Count:
            // Count gives an int, while Max, Min and Sum give a decimal, so callers get a
            // different boxed type for each aggregate; three matches return 3.
            return resultIterator.Count;

          case AggregateFunctions.Max:
            return GetMaximum(resultIterator);

          case AggregateFunctions.Min:
            return GetMinimum(resultIterator);

          case AggregateFunctions.Sum:
            return GetSum(resultIterator);

          default:
            // An enum value outside the listed names, such as one cast from an integer, falls back
            // to the plain iterator, as None does.
            return resultIterator;
        }
      }

      return null;
    }

    /// <summary>
    /// Starts from the first selected node, then compares against every node; an empty
    /// selection gives 0. The values must be parseable as invariant decimals.
    /// </summary>
    decimal GetMaximum(XPathNodeIterator nodes) {
      decimal result = 0;
      bool first = true;
      foreach(XPathNavigator node in nodes) {
        // The first node always replaces the starting 0, so values -5 and -2 give -2 rather than
        // 0; each value is converted twice, once to compare and once to store.
        if(first || Convert.ToDecimal(node.Value, CultureInfo.InvariantCulture) > result) {
          first = false;
          result = Convert.ToDecimal(node.Value, CultureInfo.InvariantCulture);
        }
      }
      return result;
    }

    decimal GetMinimum(XPathNodeIterator nodes) {
      decimal result = 0;
      bool first = true;
      foreach(XPathNavigator node in nodes) {
        // With values 4, 9 and 2, the first sets 4, 9 is not smaller and is skipped, and 2
        // replaces it, giving 2.
        if(first || Convert.ToDecimal(node.Value, CultureInfo.InvariantCulture) < result) {
          first = false;
          result = Convert.ToDecimal(node.Value, CultureInfo.InvariantCulture);
        }
      }
      return result;
    }

    decimal GetSum(XPathNodeIterator nodes) {
      // An empty selection sums to 0.
      decimal result = 0;
      foreach(XPathNavigator node in nodes) {
        // Values 1.5 and 2 sum to 3.5; a node whose text is not a number makes Convert.ToDecimal
        // throw, which ends the whole task.
        result += Convert.ToDecimal(node.Value, CultureInfo.InvariantCulture);
      }
      return result;
    }


    public void XmlParse(XPathNavigator xmlNavigator) {
      if(xmlNavigator == null) {
        throw new ArgumentNullException("xmlNavigator");
      }

      string nodeValue = xmlNavigator.GetAttribute("Node", string.Empty);
      // A missing Node attribute is stored as an empty string, which Execute accepts only together
      // with an aggregate.
      this.node = nodeValue;

      string aggregateFunction = xmlNavigator.GetAttribute("Aggregation",
                                 string.Empty);

      if(!string.IsNullOrEmpty(aggregateFunction)) {
        // The parse is case-sensitive here, unlike MathTask; an unknown name throws.
        this.aggFunction =
          (AggregateFunctions)Enum.Parse(typeof(AggregateFunctions),
            aggregateFunction);
      }
      else {
        this.aggFunction = AggregateFunctions.None;
      }
    }

    public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
      if(writer == null) {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("Select");
      // Node is written even when it is empty, so an aggregate-only select round-trips with an
      // empty Node attribute.
      writer.WriteAttributeString("Node", this.node);

      // Aggregation is written only when it is not None, unless a complete form is requested.
      if((AggregateFunctions.None != this.aggFunction) ||
        XmlSerializationOptions.Complete == 
        (options & XmlSerializationOptions.Complete)) {
        writer.WriteAttributeString("Aggregation", 
                                    this.aggFunction.ToString());
      }

      writer.WriteEndElement();
    }
  }
}
