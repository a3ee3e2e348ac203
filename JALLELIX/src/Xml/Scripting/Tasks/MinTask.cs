using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Finds min value among the selected nodes.
	/// </summary>
	public class MinTask : TypedAggregationTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MinTask"/> class.
        /// </summary>
        public MinTask()
            : base("Min")
        {
        }

        protected override object ProcessNodes(Scope scope, XPathNodeIterator nodes)
        {
            object min = null;
            foreach (XPathNavigator n in nodes)
            {
                object value = scope.ConvertValue(n.Value, this.Target, this.Culture);

                if (min == null)
                {
                    min = value;
                }

                // Only a result of exactly -1 replaces the minimum, so equal values keep the first
                // one seen. An empty selection returns null.
                if (CompareHelper.Compare(value, min) == -1)
                {
                    min = value;
                }
            }

            return min;
        }

	}
}
