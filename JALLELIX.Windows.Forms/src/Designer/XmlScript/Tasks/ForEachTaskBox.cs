/*
 * Draws a for-each script task in the designer as a legend box and a task list, joined by a
 * labelled link. Initialize must run before use. It calls OnInitialize, adds the lazily built
 * legend and list as children, wires their anchors and the link, and sets a top-to-bottom layout
 * that does not recurse. UpdateContent later refreshes the legend from the task's Node and lays
 * the box out again. Node also serves as the task's description and as its scripting scope path.
 */
using System.Collections.Generic;
using System.Text;
using JALLELIX.Windows.Forms.Commands;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Xml.Scripting;
using System.Collections;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class ForEachTaskBox : ContainerTaskBox<ForEachTask>, IAnchorProvider, ICommandBarItemProvider, IExpandedContainer, ITaskContainer, IScriptingScopeProvider
    {
        /// <summary>
        /// Both children are built on the first read of their properties, not in the constructor.
        /// </summary>
        private LegendBox nodeBox;
        private TaskListBox taskList;

        public ForEachTaskBox()
            : base()
        { }

        public LegendBox NodeBox
        {
            get
            {
                // This reads Diagram.Colors, so the first read must come after OnInitialize, as it
                // does in Initialize.
                if (nodeBox == null)
                {
                    nodeBox = new LegendBox();
                    nodeBox.Initialize(this.Diagram.Colors);
                    nodeBox.CanSelect = false;
                }
                return nodeBox;
            }
        }

        public TaskListBox TaskList
        {
            get
            {
                if (taskList == null)
                {
                    // The hard cast throws InvalidCastException if the task is not a
                    // TaskCollection. The list is cached, so later reads reuse the same box.
                    taskList = Factory.Create(this.Diagram, this.DesignContext, (TaskCollection)Task);
                }
                return taskList;
            }
        }

        public static string GetDescription(ForEachTask task)
        {
            return task.Node;
        }

        public void Initialize(Diagram diagram, DesignContext designContext, ForEachTask task)
        {
            this.OnInitialize(diagram, designContext, task);
            Objects.Add(NodeBox);
            Objects.Add(TaskList);

            // The left anchor is only created here; the returned anchor is not stored.
            GraphicHelper.GetOrCreateAnchor(NodeBox, AnchorPosition.Left);

            Anchor taskTarget;
            // This uses the field directly, which is already set because the TaskList property was
            // read a few lines above.
            Link internalLink = GraphicHelper.CreateLink(GraphicHelper.GetOrCreateAnchor(NodeBox, AnchorPosition.Right), taskList, out taskTarget);
            internalLink.Text = Resources.GetString("Label_", "Perform");

            Objects.Add(internalLink);

            GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.TopToBottom);
            this.LayoutRecursively = false;
        }

        public override void UpdateContent()
        {
            try
            {
                // BeginUpdate and EndUpdate bracket the changes, and the finally block ends the
                // update even if refreshing the list throws.
                this.BeginUpdate();
                NodeBox.Title.Text = Resources.GetString("Label_", "ForEachNode");
                NodeBox.Description.Text = Task.Node;
                TaskList.UpdateContent();
                // This runs after the list refresh so that the layout sees the list's new content.
                PerformGraphLayout();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public override bool CanDropChild(GraphicObject obj)
        {
            return false;
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get
            {
                return ContextMenuHelper.StandardTaskMenu;
            }
        }

        #endregion

        #region IAnchorProvider Members

        public Anchor InputAnchor
        {
            get { return NodeBox.InputAnchor; }
        }

        public Anchor OutputAnchor
        {
            get { return NodeBox.OutputAnchor; }
        }

        #endregion

        #region ITaskContainer Members

        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
        {
            // A single child node labelled Perform points at the task list's inner box.
            yield return new TaskTreeNode(parent, DesignContext, null, TaskList.TaskBox, "Perform");
        }

        string IScriptingScopeProvider.GetScopePath()
        {
            return Task.Node;
        }

        #endregion
    }
}
