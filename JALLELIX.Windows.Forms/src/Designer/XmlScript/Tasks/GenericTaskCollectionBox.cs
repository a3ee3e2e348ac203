/*
 * Draws any task that holds a list of child tasks as a legend box titled with the task's name,
 * plus a task list, joined by a link labelled Perform. Initialize first calls OnInitialize and
 * then adds the lazily built legend and list. It records the legend's left anchor as the input and
 * the legend's bottom anchor as the output that other boxes connect to. UpdateContent refreshes
 * the title and the list, and the tree view shows the list as a single Perform child.
 */
using System.Collections.Generic;
using System.Text;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class GenericTaskCollectionBox : ContainerTaskBox<ITask>, ITaskGraphic, IScriptGraphic, IExpandedContainer, ITaskContainer, ICommandBarItemProvider
    {
        private LegendBox legend;
        private TaskListBox taskList;
        /// <summary>
        /// Both anchors stay null until Initialize runs.
        /// </summary>
        private Anchor inputAnchor;
        private Anchor outputAnchor;

        public GenericTaskCollectionBox()
            : base()
        { }

        public LegendBox Legend
        {
            get
            {
                if (legend == null)
                {
                    legend = new LegendBox();
                    legend.Initialize(this.Diagram.Colors);
                }
                return legend;
            }
        }

        public TaskListBox TaskList
        {
            get
            {
                if (taskList == null)
                {
                    // The as cast yields null when the task is not a TaskCollection, and that null
                    // is passed on to the factory.
                    taskList = Factory.Create(this.Diagram, this.DesignContext, Task as TaskCollection);
                }
                return taskList;
            }
        }

        public void Initialize(Diagram diagram, DesignContext designContext, ITask task)
        {
            this.OnInitialize(diagram, designContext, task);
            Objects.Add(Legend);
            Objects.Add(TaskList);

            inputAnchor = GraphicHelper.GetOrCreateAnchor(Legend, AnchorPosition.Left);
            // The right anchor is created on the legend but not stored.
            GraphicHelper.GetOrCreateAnchor(Legend, AnchorPosition.Right);

            Anchor taskTarget;
            // The internal link starts at the same left anchor that InputAnchor returns.
            Link internalLink = GraphicHelper.CreateLink(inputAnchor, taskList, out taskTarget);
            internalLink.Text = "Perform";

            Objects.Add(internalLink);

            outputAnchor = GraphicHelper.GetOrCreateAnchor(Legend, AnchorPosition.Bottom);

            GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.TopToBottom);
        }

        public override void UpdateContent()
        {
            try
            {
                this.BeginUpdate();
                // The title comes from the factory's task name; this method sets no description
                // line.
                Legend.Title.Text = Factory.GetTaskName(Task);
                TaskList.UpdateContent();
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

        #region IAnchorProvider Members

        public Anchor InputAnchor
        {
            get { return inputAnchor; }
        }

        public Anchor OutputAnchor
        {
            get { return outputAnchor; }
        }

        #endregion

        #region ITaskGraphic Members

        ITask ITaskGraphic.Task
        {
            get { return Task; }
        }

        #endregion

        #region ITaskContainer Members

        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
        {
            // This reads parent.DesignContext, so parent must not be null.
            yield return new TaskTreeNode(parent, parent.DesignContext, null, TaskList.TaskBox, Resources.GetString("Label_", "Perform"));
        }

        #endregion

        #region ICommandBarItemProvider Members

        public CommandBarItemCollection CommandBarItems
        {
            get { return ContextMenuHelper.StandardTaskMenu; }
        }

        #endregion
    }
}
