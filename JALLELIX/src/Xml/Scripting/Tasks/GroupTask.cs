using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Groups subtasks together
	/// </summary>
	[Serializable]
	public class GroupTask : TaskCollection, ITask, IXmlSerializable
	{
		private string description;

		#region ITask Members

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="project">The scripting engine</param>
		public GroupTask(Project project) : base("Group", project)
		{
		}

		/// <summary>
		/// Description of the task
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Executes the task: Groups subtasks together
		/// </summary>
		public object Execute(Scope scope)
		{
			object result = null;
			// Subtasks run in order on the same scope, and the last subtask's result is returned,
			// or null when the group is empty. A Break or Return stops the group and is passed on.
			foreach (ITask task in this)
			{
				result = task.Execute(scope);
				if (scope.Break) break;
			}
			return result;
		}
		#endregion

		#region IXmlSerializable Members
		/// <summary>
		/// Compiles task as an XML element
		/// </summary>
		protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
		{
			writer.WriteAttributeString("Description", description);
			base.XmlCompileCore(writer, options);
		}

		/// <summary>
		/// Parses task with all its values
		/// </summary>
		protected override void XmlParseCore(XPathNavigator xmlNavigator)
		{
			base.XmlParseCore(xmlNavigator);
			this.description = xmlNavigator.GetAttribute("Description", "");
		}
		#endregion
	}
}
