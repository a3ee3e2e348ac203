using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Sums values of the selected nodes.
	/// </summary>
	public class SumTask : AggregationTask
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="SumTask"/> class.
        /// </summary>
        public SumTask()
            : base("Sum")
        {
        }

        protected override object ProcessNodes(Scope scope, XPathNodeIterator nodes)
        {
            decimal result = 0;

            // Values are parsed with the invariant culture, so "1.5" counts as one and a half
            // whatever the machine's culture. An empty selection sums to 0.
            foreach (object node in nodes)
            {
                decimal value = Scope.ConvertToDecimal(((XPathNavigator)node).Value, CultureInfo.InvariantCulture);
                result += value;
            }

            return result;
        }
	}
}
