/*
 * Runs a user script on a background worker thread and steps it in lockstep with a controlling
 * caller through two manual-reset events. ExecuteCommand stores the command in State, releases the
 * worker through debugEvent and blocks on blockExecutedEvent. The worker runs until Pause or the
 * end of the script, then signals blockExecutedEvent; in Pause it waits on debugEvent again. An
 * exception caught on the worker is kept in lastException and rethrown to the caller wrapped in
 * DebugException.
 */
namespace JALLELIX.Xml.Scripting.Debugger {
	using System;
	using System.Globalization;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Threading;
	using System.Xml.Schema;
	using System.Xml.XPath;

	using JALLELIX.PropertyBag;

	public class DebugThread : MarshalByRefObject, IDebugThread {
		private Thread debugThread; //lazy init
		/// <summary>
		/// Released by ExecuteCommand to let the worker run; Pause resets it before waiting, so the
		/// worker blocks until the next command.
		/// </summary>
		private ManualResetEvent debugEvent;
		/// <summary>
		/// Set by the worker when it pauses or finishes, which releases the caller blocked in
		/// ExecuteCommand.
		/// </summary>
		private ManualResetEvent blockExecutedEvent;

		/// <summary>
		/// StartDebugger stores this instance in the worker's named data slot under this name, so
		/// code running on that thread can look it up.
		/// </summary>
		internal const string DEBUGGER_THREAD_SLOT_NAME = "_DEBUGGER";

		/// <summary>
		/// Last command passed to ExecuteCommand; set to Continue whenever a new worker thread is
		/// created.
		/// </summary>
		internal DebuggerCommandType State;

		public DebugThread() {
			debugEvent = new ManualResetEvent(false);
			blockExecutedEvent = new ManualResetEvent(false);
		}

		private TraceSource trace;

		private TraceSource Trace {
			get {
				if (trace == null) {
					trace = new TraceSource("JALLELIX.XmlScript.Debugger");
				}
				return trace;
			}
		}

		private DebugProject currentProject;

		public DebugProject CurrentProject {
			get { return currentProject; }
		}

		private Exception lastException;

		public Exception LastException {
			get { return lastException; }
		}

		public string CurrentScopeData {
			get {
				if (CurrentProject != null) {
					return CurrentProject.Scope.DataNode.OuterXml;
				}
				return string.Empty;
			}
		}

		public string CurrentTaskXml {
			get {
				if (CurrentProject != null &&
					CurrentProject.CurrentTask != null) {
					return CurrentProject.CurrentTask.XmlNavigator.OuterXml;
				}
				return string.Empty;
			}
		}

		public string CurrentTaskXPath {
			get {
				if (CurrentProject != null &&
					CurrentProject.CurrentTask != null) {
					return GenerateXPath(
						CurrentProject.CurrentTask.XmlNavigator);
				}
				return string.Empty;
			}
		}

		public string[] GetBreakPoints() {
			if (breakPoints == null) {
				return new string[0];
			}

			string[] points = new string[breakPoints.Count];
			breakPoints.Keys.CopyTo(points, 0);

			return points;
		}

		public void SetBreakPoints(string[] xpathExpressions) {
			if (xpathExpressions == null) {
				throw new ArgumentNullException("xpathExpressions");
			}

			Dictionary<string, XPathExpression> points =
				new Dictionary<string, XPathExpression>();

			// Each expression is compiled before the duplicate check, so repeated text is still
			// validated; only its first occurrence is kept.
			foreach (string xpath in xpathExpressions) {
				XPathExpression exp = XPathExpression.Compile(xpath);

				if (! points.ContainsKey(xpath)) {
					points.Add(xpath, exp);
				}
			}

			// The whole dictionary is swapped in only after every expression has compiled, so an
			// invalid expression leaves the previous breakpoints in place.
			breakPoints = points;
		}


		internal IEnumerable<XPathExpression> GetBreakPointExpressions() {
			if (breakPoints == null) {
				return new XPathExpression[0];
			}

			return breakPoints.Values;
		}

		private static string ResultToString(object result) {
			if (result == null) {
				return "<NULL>";
			}

			XPathNavigator navResult =
				result as XPathNavigator;

			if (navResult != null) {
				return navResult.OuterXml;
			}

			// Invariant culture keeps the text stable across locales; for example, a double 1.5
			// becomes "1.5" everywhere.
			return Convert.ToString(result, CultureInfo.InvariantCulture);
		}

		public string CurrentTaskResultAsString {
			get {
				if (CurrentProject != null &&
					CurrentProject.CurrentTask != null) {
					return ResultToString(CurrentProject.CurrentTask.CurrentTaskResult);
				}
				return string.Empty;
			}
		}

		private bool completed;

		public bool Completed {
			get { return completed; }
		}

		private Dictionary<string, XPathExpression> breakPoints;

		public event ThreadStart Start;

		private void InitializeDebuggerThread() {
			Trace.TraceInformation("Initializing debugger thread");

			if (debugThread != null) {
				debugThread.Abort();
			}
			// Keeps the debug marked as not running until the new worker clears the flag in
			// StartDebugger.
			completed = true;

			State = DebuggerCommandType.Continue;
			debugThread = new Thread(StartDebugger);
			debugThread.IsBackground = true;
			debugEvent.Reset();
			blockExecutedEvent.Reset();

			Trace.TraceInformation("Starting debugger");
			debugThread.Start();
		}

		internal Project Attach(Project project) {
			if (project == null) {
				throw new ArgumentNullException("project");
			}

			currentProject = new DebugProject(project, this);
			return currentProject.Project;
		}

		private void StartDebugger() {
			Thread.SetData(Thread.GetNamedDataSlot(DEBUGGER_THREAD_SLOT_NAME), this);

			completed = false;
			// Blocks until the first ExecuteCommand releases the worker, so the script never
			// starts on its own.
			debugEvent.WaitOne();

			if (Start != null) {
				try {
					Trace.TraceInformation("Executing user script");
					Start();
				} catch (ThreadAbortException) {
					Trace.TraceInformation("Debugger thread aborted.");
				} catch (Exception ex) {
					//Pause operation - shows to the user the thrown exception
					Trace.TraceInformation("Debugger catch a exception.");
					// Hands the exception to the caller through lastException and parks the worker
					// until the next command.
					Pause(ex);
				}
			}

			Trace.TraceInformation("Debug operation completed.");
			// The flag is set before the event, so the released ExecuteCommand sees the finished
			// state and restarts the script on its next call.
			completed = true; blockExecutedEvent.Set();
		}

		public JALLELIX.PropertyBag.PropertyTable GetVariables() {
			if (CurrentProject != null) {
				return CurrentProject.Scope.Variables.Copy();
			}

			return null;
		}

		public virtual void Reset() {
			InitializeDebuggerThread();
		}

		public void ExecuteCommand(DebuggerCommandType command) {
			Trace.TraceInformation("Executing command " + command.ToString());

			lastException = null;

			//Check if the debug should be reinitialized
			//i.e. the debug is over or has not been started yet
			if (completed || debugThread == null) {
				// A finished or never-started worker is replaced, so a command issued after
				// completion reruns the script from the beginning.
				Reset();
				//All went wrong?Throw the exception raise by reset()
				if (lastException != null) {
					throw new DebugException(Strings.DebuggerException, lastException);
				}
			}

			State = command;
			// Resetting before releasing the worker makes the wait below block for this command's
			// pause or completion, not for an earlier signal.
			blockExecutedEvent.Reset();
			debugEvent.Set();
			blockExecutedEvent.WaitOne();

			//Any exception generated in the debugger thread should be
			//rethrown to the caller
			if (lastException != null) {
				throw new DebugException(Strings.DebuggerException, lastException);
			}
		}

		internal void Pause(Exception ex) {
			Trace.TraceInformation("Debugger stopped. Waiting for a command.");

			lastException = ex;
			debugEvent.Reset();
			try {
				// Signals the caller and begins waiting on debugEvent as one operation.
				WaitHandle.SignalAndWait(blockExecutedEvent, debugEvent);
			} catch (ThreadAbortException) {
			}
		}

		/// <summary>
		/// Generate xpath expression from current navigator position to the root node
		/// </summary>
		private static string GenerateXPath(XPathNavigator navigator) {
			XPathNavigator nav = navigator.Clone();
			string xpath = "";
			// Example: in <r><a/><b/><b/></r>, starting at the second b, this loop yields b[2],
			// then r, and the method returns /r/b[2]; starting at a, the following b forces a[1].
			while (!nav.Matches("/")) {
				//This is O(n), but I don't expect too many nodes on the same level
				int childIndex = 1;
				XPathNavigator parent = nav.Clone();
				// Counts preceding siblings with the same name to get the one-based position.
				while (parent.MoveToPrevious()) {
					if (parent.Name == nav.Name) {
						childIndex++;
					}
				}

				//Append also child index
				//no index is needed if there is no other element following
				parent = nav.Clone();
				// Any following element sibling, whatever its name, makes the index explicit even
				// at position 1.
				bool hasNext = parent.MoveToNext(XPathNodeType.Element);
				string xpathExtension = nav.Name;
				if (childIndex > 1 || hasNext) {
					xpathExtension += "[" + childIndex + "]";
				}

				if (xpath.Length > 0) {
					xpath = xpathExtension + "/" + xpath;
				} else {
					xpath = xpathExtension;
				}

				nav.MoveToParent();
			}
			return "/" + xpath;
		}
	}
}
