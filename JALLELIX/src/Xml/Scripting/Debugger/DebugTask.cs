/*
 * Wraps a script task for the debugger. Executing it runs the real task, then decides whether to
 * pause by step-into, by step-over, or by a breakpoint XPath expression matched against the task's
 * own XML node. While it runs, the task sits on the owning DebugProject's stack. Pauses go through
 * DebugProject.Pause, whose CurrentTask the step-over check reads back. XML serialization is
 * forwarded unchanged to the wrapped task.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Threading;

namespace JALLELIX.Xml.Scripting.Debugger
{
    public class DebugTask : ITask, IXmlSerializable
    {
        DebugProject context;
        XPathNavigator xmlNavigator;
        ITask realTask;
        /// <summary>
        /// Result of the latest run of realTask that returned normally, readable while paused.
        /// </summary>
        object currentTaskResult;

        public DebugTask(DebugProject context, XPathNavigator xmlNavigator, ITask task)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            this.context = context;
            this.realTask = task;
            this.xmlNavigator = xmlNavigator;
        }

        public XPathNavigator XmlNavigator
        {
            get { return xmlNavigator; }
        }

        public ITask RealTask
        {
            get { return realTask; }
        }

        public object CurrentTaskResult
        {
            get { return currentTaskResult; }
        }


        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            // The task is pushed before running and popped in the finally, so the stack mirrors
            // the nesting of executing tasks even when an exception propagates.
            context.Stack.Push(this);
            bool pausedOnError = false;
            try
            {
                try
                {
                    currentTaskResult = realTask.Execute(scope);
                }
                catch (ThreadAbortException)
                {
                    // Thread aborts pass through instead of becoming a debugger pause.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception pauses at this task with the exception and is not
                    // rethrown; once Pause returns, Execute returns normally.
                    context.Pause(this, scope, ex);
                    pausedOnError = true;
                }

                // Skipped when this task has just paused on its error, so that it is not paused a
                // second time; in a loop it pauses again on the next pass.
                if (!pausedOnError)
                {
                    // These checks run after realTask.Execute returns, so a task pauses after its
                    // own work and CurrentTaskResult already holds its result.
                    if (context.DebugThread.State == DebuggerCommandType.StepInto)
                    {
                        context.Pause(this, scope);
                    }
                    else if (context.DebugThread.State == DebuggerCommandType.StepOver)
                    {
                        // Step over pauses only when this task is the next sibling element after
                        // the last paused task. If nothing has paused yet, it pauses on the first
                        // task that has a next sibling element.
                        XPathNavigator navigator = null;
                        if (context.CurrentTask != null)
                        {
                            // Clones are used because MoveToNext moves the navigator, which would
                            // otherwise shift the stored task positions.
                            navigator = context.CurrentTask.XmlNavigator.Clone();
                        }
                        else
                        {
                            navigator = xmlNavigator.Clone();
                        }
                        if (navigator.MoveToNext(XPathNodeType.Element))
                        {
                            if (context.CurrentTask == null || navigator.IsSamePosition(this.XmlNavigator))
                            {
                                context.Pause(this, scope);
                            }
                        }
                    }
                    else
                    {
                        // Pause is called once for each matching expression.
                        foreach (XPathExpression expr in context.DebugThread.GetBreakPointExpressions())
                        {
                            if (this.XmlNavigator.Matches(expr))
                            {
                                context.Pause(this, scope);
                            }
                        }
                    }
                }

                return currentTaskResult;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            finally
            {
                context.Stack.Pop();
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Serializing the wrapper writes exactly what the wrapped task writes, so no debugger
        /// state appears in the XML.
        /// </summary>
        void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            realTask.XmlCompile(writer, options);
        }

        void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator)
        {
            realTask.XmlParse(xmlNavigator);
        }

        #endregion
    }
}
