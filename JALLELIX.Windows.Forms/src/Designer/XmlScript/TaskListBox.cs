/*
 * Presents a task list in place inside a diagram, with one input anchor at the top and one output
 * anchor at the bottom. UpdateContent rebuilds its items and lays them out, and the box offers a
 * single New command to command bars. Initialize must run before TaskBox is read, because that
 * getter passes on the diagram, context and tasks set there.
 */
using ILOG.Diagrammer;
using JALLELIX.Xml.Scripting;
using JALLELIX.Windows.Forms.Commands;
using System.ComponentModel;
using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public class TaskListBox : TaskListPanel, IAnchorProvider, ICommandBarItemProvider
    {
        private ExpandedTaskListBox taskBox;
        private Anchor exitAnchor;
        private Anchor inputAnchor;
        private Anchor outputAnchor;
        private CommandBarItemCollection commandBarItems;

        /// <summary>
        /// The same list instance is passed to every UpdateTaskList call for the life of the box,
        /// so whatever that method stores in it carries over between updates.
        /// </summary>
        private List<GraphicObject> persistentObjects = new List<GraphicObject>();

        public TaskListBox() 
            : base()
        { 
        }

        protected override bool ForceInplace
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Created once, on first read, from the current Diagram, DesignContext and Tasks. Later
        /// reads return that same box even if those values have changed.
        /// </summary>
        public ExpandedTaskListBox TaskBox
        {
            get 
            {
                if (taskBox == null)
                {
                    taskBox = new ExpandedTaskListBox();
                    taskBox.Initialize(Diagram, DesignContext, Tasks);
                }

                return taskBox; 
            }
        }

        public Anchor ExitAnchor
        {
            get { return exitAnchor; }
        }

        public override void Initialize(Diagram diagram, DesignContext designContext, TaskCollection taskList)
        {
            base.Initialize(diagram, designContext, taskList);

            // Default anchors are turned off so the box connects through the two anchors added
            // below instead.
            UseDefaultAnchors = false;
            ItemsMargins = diagram.GetEditorMargins();

            inputAnchor = new BoundsAnchor(AnchorPosition.TopCenter);
            inputAnchor.ConnectionType = AnchorConnectionType.InputOnly;
            Anchors.Add(inputAnchor);
            outputAnchor = new BoundsAnchor(AnchorPosition.BottomCenter);
            outputAnchor.ConnectionType = AnchorConnectionType.OutputOnly;
            Anchors.Add(outputAnchor);

            InitializeCommands();
        }

        private void InitializeCommands()
        {
        }

        public override void UpdateContent() 
        {
            try
            {
                // EndUpdate sits in the finally block, so an exception during the rebuild or the
                // layout still leaves BeginUpdate matched.
                BeginUpdate();

                // The returned anchor is stored and exposed as ExitAnchor; the layout then runs
                // over the rebuilt items.
                exitAnchor = UpdateTaskList(null, persistentObjects);

                PerformGraphLayout();
            }
            finally
            {
                EndUpdate();
            }
        }

        public Anchor InputAnchor
        {
            get { return inputAnchor; }
        }

        public Anchor OutputAnchor
        {
            get { return outputAnchor; }
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get 
            {
                // Built lazily once, holding one item for the New command that starts a new group
                // in the bar.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    CommandBarItem item = new CommandBarItem(CommandStore.New);
                    item.BeginGroup = true;
                    commandBarItems.Add(item);
                }

                return commandBarItems; 
            }
        }

        #endregion
    }
}
