/*
 * User control that edits a cloned Project in two tabs: a diagram designer at index 0 and an XML
 * code editor at index 1. It also shows a debugger panel while a debug thread is attached.
 * SetProperties keeps the caller's project in one DesignContext and a clone in another, so edits
 * stay on the clone until UpdateProperties hands it back and clears the dirty flag. Tab switches
 * validate code edits and push them into the clone before the designer is shown, then Reload
 * rebuilds the view now active. Step-into, step-over and run bindings forward to the debug thread,
 * and each command refreshes the debugger panes.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Xml.XPath;

using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Debugger;

using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    /// <summary>
    /// Represents the control used for designing XML Views.
    /// </summary>
    public partial class DesignHost : 
        PropertyUserControl, IPropertyContainer<Project>, ICommandBindingsProvider
    {
        #region Fields
        /// <summary>
        /// Root box of the diagram. It is created by the first designer-view Reload and only
        /// reinitialized on later reloads.
        /// </summary>
        private ProjectBox projectBox;
        /// <summary>
        /// Null when no debug session is attached. The debug bindings are enabled only when it is
        /// set, and UpdateDebugUI hides the debugger panel while it is null.
        /// </summary>
        private IDebugThread debugThread;
        /// <summary>
        /// Wraps the clone being edited; both views read and write its Project.
        /// </summary>
        private DesignContext editingProject;
        /// <summary>
        /// Wraps the project given to SetProperties; UpdateProperties replaces its Project with the
        /// edited clone.
        /// </summary>
        private DesignContext currentContext;

        private CommandBindingCollection commandBindings;

        #endregion
		
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignHost"/> class.
        /// </summary>
        public DesignHost() : base()
        {
            InitializeComponent();

            this.diagram.ContentChanged += 
                new ContentChangeEventHandler(diagram_ContentChanged);

            // The control's dirty flag follows diagram.IsDirty both ways, so a diagram change that
            // leaves the diagram clean also clears the flag.
            this.diagram.Change +=
                (sender, e) =>
                {
                    if (this.diagram.IsDirty)
                    {
                        this.SetDirty(EventArgs.Empty);
                    }
                    else
                    {
                        this.ClearDirty(EventArgs.Empty);
                    }
                };

            // Any code editor change marks the control dirty without looking at the text.
            this.codeEditor.Change += (sender, e) => this.SetDirty(EventArgs.Empty);

            // Debug commands
            CommandBinding debugStepInto = 
                new CommandBinding(CommandStore.DebugStepInto);

            debugStepInto.QueryState += 
                (e) =>
                {
                    // All three debug bindings share this test: they are disabled until a debug
                    // thread is attached.
                    e.CanExecute = this.debugThread != null;
                };

            debugStepInto.Execute += 
                (e) =>
                {
                    // CommandExecute also refreshes the debugger panes and raises CommandExecuted.
                    this.CommandExecute(DebuggerCommandType.StepInto);

                    e.Handled = true;
                };

            this.CommandBindings.Add(debugStepInto);

            // Debug commands
            CommandBinding debugStepOver = 
                new CommandBinding(CommandStore.DebugStepOver);

            debugStepOver.QueryState += 
                (e) =>
                {
                    e.CanExecute = this.debugThread != null;
                };

            debugStepOver.Execute += 
                (e) =>
                {
                    this.CommandExecute(DebuggerCommandType.StepOver);

                    e.Handled = true;
                };

            this.CommandBindings.Add(debugStepOver);

            // Debug commands
            CommandBinding debugRun = 
                new CommandBinding(CommandStore.DebugRun);

            debugRun.QueryState +=
                (e) =>
                {
                    e.CanExecute = this.debugThread != null;
                };

            debugRun.Execute +=
                (e) =>
                {
                    this.CommandExecute(DebuggerCommandType.Run);

                    e.Handled = true;
                };

            this.CommandBindings.Add(debugRun);

            // The debugger panel starts hidden; UpdateDebugUI shows it once a thread is set.
            this.debuggerSplit.Panel2Collapsed = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TemplateFilePath
        {
            get
            {
                return this.diagram.TemplateFilePath;
            }
            set
            {
                this.diagram.TemplateFilePath = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RootXPath
        {
            get
            {
                return this.diagram.RootXPath;
            }
            set
            {
                this.diagram.RootXPath = value;
            }
        }

        /// <summary>
        /// Rebuilds both toolbars from new CommandBarItem instances on each call. Reload calls it
        /// on every designer-view reload. BeginGroup starts a new group at Delete and at MoveUp.
        /// </summary>
        public void UpdateToolbar()
        {
            // Standard commands
            CommandBarItem newTaskItem =
                new CommandBarItem(CommandStore.New);

            CommandBarItem deleteTaskItem =
                new CommandBarItem(CommandStore.Delete);

            deleteTaskItem.BeginGroup = true;

            CommandBarItem copyTaskItem =
                new CommandBarItem(CommandStore.Copy);

            CommandBarItem pasteTaskItem =
                new CommandBarItem(CommandStore.Paste);

            CommandBarItem printTasktItem =
                new CommandBarItem(CommandStore.Print);

            CommandBarItem moveUpItem =
                new CommandBarItem(CommandStore.MoveUp);

            moveUpItem.BeginGroup = true;

            CommandBarItem moveDownItem =
                new CommandBarItem(CommandStore.MoveDown);

            // TOOL BAR SETUP :: Standars commands
            CommandBarItem.PopulateToolStrip(
                this.commandBar, false, 
                    newTaskItem, deleteTaskItem, 
                    copyTaskItem, pasteTaskItem,
                    printTasktItem, moveUpItem, moveDownItem);

            // Other commands
            CommandBarItem debugStepInto =
                new CommandBarItem(CommandStore.DebugStepInto);

            CommandBarItem debugStepOver = 
                new CommandBarItem(CommandStore.DebugStepOver);

            CommandBarItem debug = 
                new CommandBarItem(CommandStore.DebugRun);

            // DEBUG TOOL BAR SETUP
            CommandBarItem.PopulateToolStrip(
                this.debugCommands, false,
                    debugStepInto, debugStepOver, debug);
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDebugThread DebugThread
        {
            get
            {
                return this.debugThread;
            }
            set
            {
                // Every assignment, including null, refreshes the debugger panes through
                // OnDebugThreadChanged.
                this.debugThread = value;
                this.OnDebugThreadChanged();
            }
        }

        /// <summary>
        /// on debug thread changed.
        /// </summary>
        protected virtual void OnDebugThreadChanged()
        {
            this.UpdateDebugUI();
        }

        /// <summary>
        /// Occours when a debbuger command is executed.
        /// </summary>
        public event EventHandler<EventArgs> CommandExecuted;
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void CommandExecute(DebuggerCommandType command)
        {
            // Does nothing without a thread; in that case CommandExecuted is not raised either.
            if (this.debugThread != null)
            {
                try
                {
                    this.debugThread.ExecuteCommand(command);
                }
                catch (DebugException ex)
                {
                    // Only DebugException is caught and reported. Any other exception propagates
                    // and skips OnCommandExecuted.
                    ExceptionHandler.Handle(this, ex);
                }

                this.OnCommandExecuted(command);
            }
        }

        /// <summary>
        /// Called after the specified command has been executed.
        /// </summary>
        /// <param name="command">The command.</param>
        protected virtual void OnCommandExecuted(DebuggerCommandType command)
        {
            // Needs a non-null thread, which CommandExecute ensures. A completed thread is
            // detached here, which clears and hides the debugger panes.
            if (this.debugThread.Completed)
            {
                this.DebugThread = null;
            }

            this.UpdateDebugUI();

            if (this.CommandExecuted != null)
            {
                this.CommandExecuted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the debu UI.
        /// </summary>
        private void UpdateDebugUI()
        {
            if (this.debugThread != null)
            {
                this.debuggerSplit.Panel2Collapsed = false;

                // The current task is highlighted only in code view and only when the thread
                // reports an XPath; otherwise the existing highlight is left as it is.
                if (this.IsInCodeView && !String.IsNullOrEmpty(this.debugThread.CurrentTaskXPath))
                {
                    this.codeEditor.HilightTask(this.debugThread.CurrentTaskXPath);
                }

                this.debugScopePropertyGrid.SelectedObject =
                    this.debugThread.GetVariables();

                this.debuggerTaskResult.Text = this.debugThread.CurrentTaskResultAsString;

                this.debuggerDataViewer.Text = this.debugThread.CurrentScopeData;
            }
            else
            {
                // With no thread, the panel is hidden and the highlight, variables, task result
                // and scope data are all cleared.
                this.debuggerSplit.Panel2Collapsed = true;
                this.codeEditor.ClearHilight();

                this.debugScopePropertyGrid.SelectedObject = null;

                this.debuggerTaskResult.Text = String.Empty;
                this.debuggerDataViewer.Text = String.Empty;
            }
        }


        public bool IsInCodeView
        {
            get
            {
                // Index 1 is the Code tab; index 0 is the Designer tab.
                return this.tabControl.SelectedIndex == 1;
            }
        }

        public void Reload()
        {
            // In code view, the editor is reloaded from the edited clone. In designer view, the
            // toolbar is rebuilt, the project box is created if needed and reinitialized with the
            // clone's tasks, and the task tree gets a new root labelled "Project".
            if (this.IsInCodeView)
            {
                this.codeEditor.SetProperties(this.editingProject.Project);
            }
            else
            {
                // Update the toolbar whevener we can recreate the project box.
                this.UpdateToolbar();

                // Create the project box only once.
                if (this.projectBox == null)
                {
                    this.projectBox = new ProjectBox();
                    this.projectBox.Initialize(this.diagram, this.editingProject);
                }

                // Update the UI
                this.projectBox.ReInitialize(this.editingProject, this.editingProject.Project.Tasks);

                // Update the task tree control.
                this.taskTree.Initialize(this.diagram, new TaskTreeNode(
                    null, this.editingProject, null, this.projectBox, "Project"));
            }
        }

        public Project EditingProject
        {
            get
            {
                return this.editingProject.Project;
            }
        }

        public void SetProperties(Project view)
        {
            // The caller's project is kept here untouched; all editing happens on the clone below
            // until UpdateProperties.
            this.currentContext = new DesignContext(this.Services, view);

            // Clone the view
            this.editingProject = new DesignContext(this.Services, view.Clone());
            this.Reload();

            // Cleared after Reload, so the freshly loaded content starts out clean.
            this.ClearDirty(EventArgs.Empty);
        }

        public Project UpdateProperties()
        {
            // In code view, the editor text is first pushed into the clone. Afterwards
            // currentContext and editingProject hold the same Project object, and that object is
            // returned.
            if (this.IsInCodeView)
            {
                this.codeEditor.UpdateProperties();
            }

            // Update the current context
            this.currentContext.Project = this.editingProject.Project;

            // Clear the dirty flag
            this.ClearDirty(EventArgs.Empty);

            return this.currentContext.Project;
        }

        public void ValidateProperties(CancelEventArgs e)
        {
            // Throws on a null argument or before SetProperties has run. Only the code view can
            // cancel; the designer view is never validated here.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (this.editingProject == null)
            {
                throw new ArgumentException("Script not set.");
            }

            // Validate the current active mode
            if (this.IsInCodeView)
            {
                this.codeEditor.ValidateProperties(e);
            }
        }

        public void SetEditing(bool enabled)
        {
            // Requires a designer-view Reload to have created projectBox.
            this.projectBox.Enabled = enabled;
            this.codeEditor.SetEditing(enabled);
        }

        #region Event Handling
        private void diagram_ContentChanged(object sender, ContentChangeEventArgs e)
        {
            // Fits the view to a rectangle from the origin sized to the new content; the width and
            // height are truncated to int.
            this.diagram.ShowAllInRectangle(new Rectangle(0, 0,
                                                          (int) e.NewContent.Width,
                                                          (int) e.NewContent.Height), true);
        }

        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Runs only when Selecting did not cancel, and reloads whichever view is now active.
            this.Reload();
        }

        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // TabPageIndex is the tab being entered. Entering the designer validates the code
            // first; if validation cancels, the switch is stopped and the clone is not updated.
            // Entering the code tab refreshes the debugger panes and loads the editor from the
            // clone.
            if (e.TabPageIndex == 0)
            {
                this.codeEditor.ValidateProperties(e);
                // Only update the properties if we can
                if (!e.Cancel)
                {
                    this.codeEditor.UpdateProperties();
                }
            }
            else if (e.TabPageIndex == 1)
            {
                // Update the debug UI
                this.UpdateDebugUI();

                this.codeEditor.SetProperties(this.editingProject.Project);
            }
        }

        #endregion

        #region ICommandBindingsProvider Members

        /// <summary>
        /// Created on first use; the constructor fills it with the three debug bindings.
        /// </summary>
        public CommandBindingCollection CommandBindings
        {
            get
            {
                if (this.commandBindings == null)
                {
                    this.commandBindings = new CommandBindingCollection();
                }

                return this.commandBindings;
            }
        }

        #endregion
    }
}
