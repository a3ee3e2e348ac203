/*
 * Holds the debugger's view of one script run. It keeps a copy of the project whose tasks are
 * wrapped in DebugTask by CreateWrapper, the stack of tasks now executing, and the task and scope
 * where execution last paused. DebugTask pushes and pops the stack and calls Pause, which records
 * that position and then calls DebugThread.Pause.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Debugger
{
	public class DebugProject
	{
        DebugThread debugThread;
		Project project;
        DebugTask currentTask;
        Stack<DebugTask> stack;
        Scope scope;

		public DebugProject(Project project, DebugThread debugger)
		{
		    this.debugThread = debugger;
            this.stack = new Stack<DebugTask>();
            currentTask = null;
			this.project = project.Clone(CreateWrapper);
		}

		ITask CreateWrapper(XPathNavigator xmlNavigator, ITask task)
		{
			return new DebugTask(this, xmlNavigator, task);
		}

        internal void Pause(DebugTask task, Scope scope)
        {
            Pause(task, scope, null);
        }

        internal void Pause(DebugTask task, Scope scope, Exception ex)
        {
            // These are set before debugThread.Pause is called, so CurrentTask and Scope already
            // describe the paused point.
            currentTask = task;
            this.scope = scope;
            debugThread.Pause(ex);
        }

		public DebugThread DebugThread
		{
		    get { return debugThread; }
		}

		public Project Project
		{
			get { return project; }
		}

		public DebugTask CurrentTask
		{
		    get { return currentTask; }
		}

        public Stack<DebugTask> Stack
        {
            get { return stack; }
        }

        public Scope Scope
        {
            get { return scope; }
        }
    }
}
