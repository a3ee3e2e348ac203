using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Calculates count of selected nodes.
	/// </summary>
	public class CountTask : AggregationTask
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="CountTask"/> class.
        /// </summary>
        public CountTask()
            : base("Count")
        {
        }

        protected override object ProcessNodes(Scope scope, XPathNodeIterator nodes)
        {
            // Count forces the iterator to walk all matches. An empty selection gives 0.
            return nodes.Count;
        }
	}
}
