using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// A task for comparing values
	/// </summary>
	[Serializable]
	public class EqualsTask : TaskCollection, ITask, IXmlSerializable
	{
		/// <summary>
		/// Equals task constructor
		/// </summary>
		public EqualsTask(Project project) : base("Equals", project)
		{
		}

		/// <summary>
		/// Executes the task: If value of one child is not equal with value of any other child then returns false.
		/// </summary>
		public object Execute(Scope scope)
		{
			if (scope == null)
			{
				throw new ArgumentNullException("scope");
			}

			// get first test value
			object value1 = this[0].Execute(scope);
			for (int i = 1; i < this.Count; i++)
			{
				// get second test value
				object value2 = this[i].Execute(scope);
				// Every child is compared with the first, not with its neighbour, and the first
				// mismatch returns false without running the rest.
				if (CompareHelper.Compare(value1, value2) != 0)
				{
					return false;
				}
			}
			return true;
		}
	}
}
