using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Finds max value among the selected nodes.
	/// </summary>
	public class MaxTask : TypedAggregationTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxTask"/> class.
        /// </summary>
        public MaxTask()
            : base("Max")
        {
        }

        protected override object ProcessNodes(Scope scope, XPathNodeIterator nodes)
        {
            object max = null;

            foreach (XPathNavigator n in nodes)
            {
                // Each node is converted with the configured target and culture, so the comparison
                // is numeric or date-based rather than textual when a target is set.
                object value = scope.ConvertValue(n.Value, this.Target, this.Culture);

                if (max == null)
                {
                    max = value;
                }

                // Only a result of exactly 1 replaces the maximum, so equal values keep the first
                // one seen. An empty selection returns null.
                if (CompareHelper.Compare(value, max) == 1)
                {
                    max = value;
                }
            }

            return max;
        }
	}
}
