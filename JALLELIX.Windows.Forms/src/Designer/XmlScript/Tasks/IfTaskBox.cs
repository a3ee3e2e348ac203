/*
 * Draws an if task as a vertical chain of branch boxes: one for the Than list, followed by one per
 * ElseIf entry. The boxes are kept in a cache between refreshes. UpdateContent rebuilds the chain,
 * keeping boxes whose condition is still present, creating boxes for new ones, and linking each
 * box to the one before it. The New and Delete command bindings change the ElseIf list and then
 * ask the parent to refresh. GetTreeNodes exposes the same boxes to the tree view, building them
 * first if the box is still empty.
 */
using System.Collections.Generic;
using System.Text;
using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using System.Windows.Forms;
using System.Collections;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class IfTaskBox : ContainerTaskBox<IfTask>, IAnchorProvider, Commands.ICommandBarItemProvider, IExpandedContainer, ITaskContainer
    {
        #region Fields

        private Anchor inputAnchor;
        private Anchor outputAnchor;
        private CommandBarItemCollection commandBarItems;
        /// <summary>
        /// Holds the boxes from the last UpdateContent, in chain order, matched to conditions by
        /// their Definition.
        /// </summary>
        private List<ConditionalTaskListBox> boxes = new List<ConditionalTaskListBox>();

        #endregion

        public IfTaskBox()
            : base()
        { }

        #region TaskBox<IfTask> Members

        public void Initialize(Diagram diagram, DesignContext designContext, IfTask task)
        {
            this.OnInitialize(diagram, designContext, task);
            // Commands are bound once here, not on each refresh.
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            CommandBinding deleteConditionLink = new CommandBinding(CommandStore.Delete);
            deleteConditionLink.QueryState +=
                delegate(QueryStateEventArgs e)
                {
                    // Delete is enabled only while at least one selected object is a branch box.
                    e.CanExecute = false;
                    foreach (GraphicObject o in this.Diagram.Selection.GetSelectedObjects())
                        if (o is ConditionalTaskListBox)
                            e.CanExecute = true;
                };
            deleteConditionLink.Execute +=
                delegate(ExecuteEventArgs e)
                {
                    foreach (GraphicObject o in this.Diagram.Selection.GetSelectedObjects())
                    {
                        ConditionalTaskListBox box = o as ConditionalTaskListBox;
                        if (box != null)
                        {
                            // Each selected branch box's condition is taken out of ElseIf; the box
                            // itself goes away on the next refresh.
                            Task.ElseIf.Remove(box.Definition);
                            e.Handled = true;
                        }
                    }
                    // The parent is refreshed only if some branch box was found; otherwise the
                    // event is left unhandled.
                    if (e.Handled)
                        GraphicHelper.UpdateIfNeeded(this.Parent);
                };
            CommandBindings.Add(deleteConditionLink);

            CommandBinding newCondition = new CommandBinding(CommandStore.New);
            newCondition.Execute +=
                delegate(ExecuteEventArgs e)
                {
                    // The new condition is appended to the end of ElseIf, so it appears as the
                    // last box of the chain.
                    ConditionalTaskList cTaskList = new ConditionalTaskList(DesignContext.Project);
                    Task.ElseIf.Add(cTaskList);
                    GraphicHelper.UpdateIfNeeded(this.Parent);
                    e.Handled = true;
                };
            CommandBindings.Add(newCondition);
        }

        public override void UpdateContent()
        {
            try
            {
                this.BeginUpdate();
                // Takes the cached branch boxes out first so they survive, then disposes the other
                // children (the old links) before the boxes are added again in order.
                foreach (ConditionalTaskListBox box in boxes)
                    this.Objects.Remove(box);
                GraphicHelper.DisposeAllChilds(this, null);

                Anchor lastTarget = null;
                List<ConditionalTaskList> conditions = new List<ConditionalTaskList>();
                // Than is added first, so it always heads the chain, and the ElseIf entries follow
                // in list order.
                conditions.Add(Task.Than);
                conditions.AddRange(Task.ElseIf);

                Link e;
                List<ConditionalTaskListBox> newBoxes = new List<ConditionalTaskListBox>();
                foreach (ConditionalTaskList condition in conditions)
                {
                    ConditionalTaskListBox cTaskBox = null;
                    // Matching uses == on the Definition, so a box is reused only for the same
                    // condition object as that operator compares. The match is removed from the
                    // old list, and the loop breaks right after, so the enumeration goes no
                    // further.
                    foreach (ConditionalTaskListBox box in boxes)
                        if (box.Definition == condition)
                        {
                            cTaskBox = box;
                            cTaskBox.UpdateContent();
                            newBoxes.Add(box);
                            boxes.Remove(box);
                            break;
                        }
                    if (cTaskBox == null)
                    {
                        // A condition with no cached box gets a new box from the factory.
                        cTaskBox = Factory.Create(this.Diagram, this.DesignContext, condition);
                        newBoxes.Add(cTaskBox);
                    }
                    this.Objects.Add(cTaskBox);
                    // For example, with Than and two ElseIf entries, the Than box only supplies
                    // its bottom anchor. The second box is linked from that anchor, and the third
                    // from the second box's anchor, which gives three boxes and two links.
                    if (lastTarget != null)
                    {
                        Anchor target = GraphicHelper.GetOrCreateAnchor(cTaskBox);
                        e = GraphicHelper.CreateLink(lastTarget, target);
                        if (lastTarget == null)
                            e.Text = Resources.GetString("Label_", "Then");
                        else
                            e.Text = Resources.GetString("Label_", "Else");
                        this.Objects.Add(e);
                        // The next link starts at this box's own anchor.
                        lastTarget = target;
                    }
                    else
                        lastTarget = GraphicHelper.GetOrCreateAnchor(cTaskBox, AnchorPosition.Bottom);

                }

                // The left and bottom anchors of the if box itself are the ones that other boxes
                // connect to.
                inputAnchor = GraphicHelper.GetOrCreateAnchor(this, AnchorPosition.Left);
                outputAnchor = GraphicHelper.GetOrCreateAnchor(this, AnchorPosition.Bottom);

                // Old boxes whose condition has gone stay out of Objects and are dropped from the
                // cache here.
                boxes = newBoxes;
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

        #endregion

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

        #region ICommandBarItemProvider Members

        public CommandBarItemCollection CommandBarItems
        {
            get
            {
                // The collection is built once and then reused. New starts a group with Delete
                // after it, and MoveUp starts a second group before MoveDown.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    CommandBarItem newItem = new CommandBarItem(CommandStore.New);
                    newItem.BeginGroup = true;
                    CommandBarItem deleteItem = new CommandBarItem(CommandStore.Delete);
                    CommandBarItem moveItemUp = new CommandBarItem(CommandStore.MoveUp);
                    moveItemUp.BeginGroup = true;
                    CommandBarItem moveItemDown = new CommandBarItem(CommandStore.MoveDown);
                    commandBarItems.Add(newItem);
                    commandBarItems.Add(deleteItem);
                    commandBarItems.Add(moveItemUp);
                    commandBarItems.Add(moveItemDown);
                }
                return commandBarItems;
            }
        }

        #endregion

        #region ITaskContainer Members

        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
        {
            // An empty Objects means UpdateContent has not run yet, so the box cache would be
            // empty too.
            if (Objects.Count == 0)
                this.UpdateContent();
            ConditionalTaskListBox taskBox = null;
            foreach (ConditionalTaskListBox box in boxes)
                if (box.Definition == Task.Than)
                {
                    taskBox = box;
                    break;
                }
            if (taskBox != null)
            {
                // The Than node is yielded only when its box is found in the cache.
                yield return new TaskTreeNode(parent, parent.DesignContext, null, taskBox, "Than");
            }
            // One Condition node is yielded per ElseIf entry, in list order. The box passed is the
            // cached box with the same Definition, or null when none matches.
            foreach (ConditionalTaskList conditionalTask in Task.ElseIf)
            {
                taskBox = null;
                foreach (ConditionalTaskListBox box in boxes)
                    if (box.Definition == conditionalTask)
                    {
                        taskBox = box;
                        break;
                    }
                yield return new TaskTreeNode(parent, parent.DesignContext, null, taskBox, "Condition");
            }
        }

        #endregion
    }
}
