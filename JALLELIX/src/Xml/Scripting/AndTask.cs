/*
 * Reduces script input to a single result. EvaluateTask turns an XPath expression into one typed
 * scalar, and AndTask runs its child tasks in order as a short-circuit logical AND.
 */
using System;

namespace JALLELIX.Xml.Scripting
{
	namespace Tasks
	{
		/// <summary>
		/// Evaluates an XPath expression to a scalar value.
		/// </summary>
		public class EvaluateTask : TypedAggregationTask
		{
			public EvaluateTask() : base("Evaluate")
			{
			}

			protected override object ProcessXPath(Scope scope, string xpath)
			{
				object value = scope.Evaluate(xpath);
				
				// A node-set counts as a scalar only if it holds exactly one node with no element
				// children; that node's string value is then converted. An empty set returns null
				// without conversion, and larger sets throw.
				if (value is System.Xml.XPath.XPathNodeIterator) {
					System.Xml.XPath.XPathNodeIterator nav = (System.Xml.XPath.XPathNodeIterator)value;
					if (nav.Count == 1) {
						foreach (System.Xml.XPath.XPathNavigator result in nav) {
							foreach (System.Xml.XPath.XPathNavigator child in result.SelectChildren(System.Xml.XPath.XPathNodeType.Element)) {
								throw new ScriptingException(string.Format(Strings.InvalidScalarXPath, xpath));
							}
							value = result.Value;
						}
					}
					else if (nav.Count > 1) {
						throw new ScriptingException(string.Format(Strings.InvalidScalarXPath, xpath));
					}
					else if (nav.Count == 0) {
						return null;
					}
				}
				
				return scope.ConvertValue(value, this.Target, this.Culture);
			}
		}

		/// <summary>
		/// Represents the 'And' task.
		/// </summary>
		[Serializable()]
		public class AndTask : TaskCollection, ITask, IXmlSerializable
		{
			public AndTask(Project project) : base("And", project)
			{
			}

			public new object Execute(Scope scope)
			{
				foreach (ITask task in this) {
					// Stops at the first child whose result converts to false, so later tasks
					// never run; an empty collection returns true.
					if (!Scope.ConvertToBoolean(task.Execute(scope))) {
						return false;
					}
				}
				
				return true;
			}
		}
	}
}
