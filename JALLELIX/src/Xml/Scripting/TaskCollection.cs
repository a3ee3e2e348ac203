using System;
using System.Xml; 
using System.Xml.XPath;	
using System.Diagnostics;

namespace JALLELIX.Xml.Scripting
{
	/// <summary>
	/// The ITask collection.
	/// </summary>
	[Serializable]
	public class TaskCollection : XmlCollection<ITask>
	{
		Project project;

		/// <summary>
		/// Constructor of the ask graph of the collection
		/// </summary>
		public TaskCollection(string xmlNodeName, Project project):base(xmlNodeName)
		{
			this.project = project;
		}

		/// <summary>
		/// Gets the project for this collection
		/// </summary>
		public Project Project
		{
			get
			{
				return project;
			}
		}

		/// <summary>
		/// Run the task collection based on started scope
		/// </summary>
		/// <param name="scope">The scope to start the execution</param>
		internal object Run(Scope scope)
		{
			Stopwatch w = new Stopwatch();
			object ret = null;

			foreach (ITask task in this)
			{
				// One stopwatch is reused, so it is reset to make each trace show only that task's
				// time.
				w.Reset();
				try
				{
					w.Start();
					// Only the last task's result is kept; an empty collection returns null.
					ret = task.Execute(scope);
				}
				finally
				{
					// The trace is written even when a task throws; the exception still propagates
					// and the remaining tasks do not run.
					w.Stop();
					project.Trace.TraceEvent(
						TraceEventType.Information,
						30400,
						"Task {0} execution takes {1}",
						task.GetType().FullName,
						w.Elapsed);
				}
				// A Break or Return stops the remaining tasks, so its value is the result.
				if (scope.Break) break;
			}

			return ret;
		}

		protected override  ITask CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
		{
			return project.CreateTask(xmlNavigator);
		}									  

		/// <summary>
		/// Load task graph
		/// </summary>
		public void Load(bool clearFirst, XPathNavigator xmlNavigator)
		{
			// Only element children become tasks; text and comments are skipped.
			Load(clearFirst, xmlNavigator.SelectChildren(XPathNodeType.Element));
		}

		/// <summary>
		/// Load task graph based on xml nodes
		/// </summary>
		public void Load (bool clearFirst, XPathNodeIterator xmlNodes)
		{
			// Without clearFirst, new tasks are added after the existing ones.
			if (clearFirst)
			{
				Clear();
			}

			foreach (XPathNavigator xmlNavigator in xmlNodes)
			{
				ITask task = project.CreateTask(xmlNavigator);
				Add(task);
			}
		}
	}
		
}
