/*
 * Shows a criteria collection as a vertical flow diagram. It draws a start symbol, then one
 * collapsed box per criteria chained by links in collection order, then an exit symbol, or a
 * placeholder when the collection is empty. Initialize must run first: it stores the collection,
 * adds the start and exit symbols that are kept across rebuilds, and registers the New and Delete
 * command handlers. Those handlers edit the collection and call UpdateContent, which disposes
 * every other child and rebuilds the chain from scratch. Factory supplies the descriptions, the
 * placeholder and the full criteria boxes used for tree nodes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Windows.Forms.Designer.XmlScript.Tasks;
using JALLELIX.Windows.Forms.Designer.XmlScript.Tasks.Sql;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.Xml.Scripting.Tasks.Mail;
using JALLELIX.Xml.Scripting.Tasks.Sql;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer.GraphLayout;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    using Criteria = JALLELIX.Xml.Scripting.Criteria;
    using CriteriaCollection = JALLELIX.Xml.Scripting.CriteriaCollection;

    /// <summary>
    /// Besides drawing the flow, the panel acts as a task canvas whose ParentScopePath
    /// ScriptingHelper.EvaluateScopePath uses as the outermost part of a child's scope path, and it
    /// supplies tree nodes and command bar items for its criteria.
    /// </summary>
    public class CriteriaCollectionBox : ContentPanel<Diagram>,
                                             IUpdateSupport,
                                             ITaskCanvas,
                                             IExpandedContainer,
                                             ITaskContainer,
                                             ICommandBarItemProvider
    {
        #region collapsed criteria box
        /// <summary>
        /// Compact entry for one criteria inside the chain; the Delete command looks for selected
        /// boxes of this type and removes their Task from the collection.
        /// </summary>
        private class CollapsedCriteriaBox : CollapsedTaskBox<Criteria>, ITaskContainer
        {
            /// <summary>
            /// Public wrapper so the outer panel can pass the diagram, context and criteria to the
            /// protected initialization.
            /// </summary>
            public void Initialize(Diagram diagram, DesignContext designContext, Criteria criteria)
            {
                this.OnInitialize(diagram, designContext, criteria);
            }

            /// <summary>
            /// The title always follows the criteria name; the description comes from the designer
            /// of the criteria's Value through Factory.GetTaskDescription, and keeps its previous
            /// text when Value is null.
            /// </summary>
            public override void UpdateContent()
            {
                Title.Text = this.Task.Name;

                if (this.Task.Value != null)
                {
                    Description.Text = Factory.GetTaskDescription(this.Task.Value);
                }
            }

            /// <summary>
            /// Yields a single tree node for the criteria's Value, or nothing when Value is null,
            /// so a criteria without a task has no child in the tree.
            /// </summary>
            IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
            {
                if (this.Task.Value != null)
                {
                    yield return new TaskTreeNode(
                         parent,
                         parent.DesignContext,
                         this.Task.Value);
                }
            }
        }
        #endregion

        #region ITaskContainer Members
        /// <summary>
        /// Unlike the diagram, which shows collapsed boxes, each tree node here carries a full
        /// CriteriaBox that Factory.Create has already initialized and filled; the node has no task
        /// of its own and is labelled with the criteria name.
        /// </summary>
        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
        {
            foreach (Criteria criteria in this.Criterias)
            {
                var box = Factory.Create(this.Diagram, this.DesignContext, criteria);
                yield return new TaskTreeNode(
                    parent,
                    parent.DesignContext,
                    null,
                    box,
                    criteria.Name);
            }
        }

        #endregion

        #region ICommandBarItemProvider Member
        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        JALLELIX.Windows.Forms.Commands.CommandBarItemCollection commandBarItems;
        JALLELIX.Windows.Forms.Commands.CommandBarItemCollection JALLELIX.Windows.Forms.Commands.ICommandBarItemProvider.CommandBarItems
        {
            get
            {
                if (commandBarItems == null)
                {
                    // Two items, New and Delete, each opening its own group; their commands are
                    // carried out by the bindings registered in InitializeCommands.
                    commandBarItems = new JALLELIX.Windows.Forms.Commands.CommandBarItemCollection();
                    JALLELIX.Windows.Forms.Commands.CommandBarItem newTaskItem = new JALLELIX.Windows.Forms.Commands.CommandBarItem(CommandStore.New);
                    newTaskItem.BeginGroup = true;
                    commandBarItems.Add(newTaskItem);

                    JALLELIX.Windows.Forms.Commands.CommandBarItem deleteItem = new JALLELIX.Windows.Forms.Commands.CommandBarItem(CommandStore.Delete);
                    deleteItem.BeginGroup = true;
                    commandBarItems.Add(deleteItem);
                }
                return commandBarItems;
            }
        }
        #endregion ICommandBarItemProvider Member

        /// <summary>
        /// The start and exit symbols are added once in Initialize and listed in persistentObjects,
        /// so UpdateContent keeps them while it disposes everything else.
        /// </summary>
        private GraphicObject start = SymbolHelper.Start;
        private GraphicObject exit = SymbolHelper.Exit;
        private List<GraphicObject> persistentObjects = new List<GraphicObject>();

        /// <summary>
        /// Null until Initialize runs; the command handlers, CanDropChild and UpdateContent all
        /// read it.
        /// </summary>
        public CriteriaCollection Criterias
        {
            get { return criterias; }
        }

        /// <summary>
        /// Stored scope prefix that ScriptingHelper.EvaluateScopePath puts in front of the scope
        /// path of objects inside this panel.
        /// </summary>
        string ITaskCanvas.ParentScopePath
        {
            get { return this.parentScope; }
            set { this.parentScope = value; }
        }

        public DesignContext DesignContext
        {
            get;
            private set;
        }

        private CriteriaCollection criterias;

        public CriteriaCollectionBox()
        {
        }

        private string parentScope;

        /// <summary>
        /// Must be called before UpdateContent or any command. The diagram and the collection may
        /// not be null, while designContext is stored unchecked.
        /// </summary>
        public void Initialize(Diagram diagram, DesignContext designContext, CriteriaCollection criteria)
        {
            if (diagram == null)
            {
                throw new ArgumentNullException("diagram");
            }

            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            base.OnInitialize(diagram);
            this.criterias = criteria;
            this.DesignContext = designContext;

            // The layout flows toward the bottom, so the chain runs top to bottom from start to
            // exit.
            GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.Bottom);
            // start + end
            this.Objects.Add(start);
            this.persistentObjects.Add(start);
            this.Objects.Add(exit);
            this.persistentObjects.Add(exit);

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            CommandBinding newBinding = new CommandBinding(CommandStore.New);
            // Asks for a name, prefilled with a default from the resources; on OK a criteria for
            // the current project is appended and the diagram rebuilt. The event is marked handled
            // even when the dialog is cancelled.
            newBinding.Execute += delegate(ExecuteEventArgs e)
            {
                using (InputDialog dialog = new InputDialog())
                {
                    dialog.InputEntry = Resources.GetString("New_", "Criteria");
                    dialog.InputEntryDescription = Resources.GetString("Label_", "PleaseEnterCriteriaName");

                    if (dialog.ShowDialog(this.Diagram) == DialogResult.OK)
                    {
                        var criteria = new Criteria(this.DesignContext.Project);
                        criteria.Name = dialog.InputEntry;
                        this.Criterias.Add(criteria);
                        this.UpdateContent();
                    }
                }
                e.Handled = true;
            };
            this.CommandBindings.Add(newBinding);

            CommandBinding deleteBinding = new CommandBinding(CommandStore.Delete);
            // Removes the criteria of every selected collapsed box and ignores other selected
            // objects. Handled, and with it the rebuild, is set only when at least one criteria
            // was removed.
            deleteBinding.Execute += delegate(ExecuteEventArgs e)
            {
                foreach (GraphicObject obj in this.Diagram.Selection.GetSelectedObjects())
                {
                    var box = obj as CollapsedCriteriaBox;
                    if (box != null)
                    {
                        this.Criterias.Remove(box.Task);
                        e.Handled = true;
                    }
                }

                if (e.Handled)
                {
                    this.UpdateContent();
                }
            };
            this.CommandBindings.Add(deleteBinding);
        }

        /// <summary>
        /// Accepts only a CriteriaBox whose criteria is not already in this collection, so the same
        /// criteria cannot be dropped twice.
        /// </summary>
        public override bool CanDropChild(GraphicObject obj)
        {
            var criteria = obj as CriteriaBox;
            return (criteria != null) && this.Criterias.IndexOf(criteria.Task) < 0;
        }

        /// <summary>
        /// Rebuilds all children except start and exit. With criteria A and B the result is start →
        /// A → B → exit with three links; with none it is start → placeholder → exit. EndUpdate
        /// runs even if a step throws.
        /// </summary>
        public void UpdateContent()
        {
            try
            {
                this.BeginUpdate();
                // remove all objects but start/exit
                this.DisposeAllChilds(this.persistentObjects);

                // Each CreateLink call hands back, through its out parameter, the anchor the next
                // link starts from, so the chain follows the collection order.
                Anchor lastAnchor = GraphicHelper.GetOrCreateAnchor(start);

                if (this.Criterias.Count > 0)
                {
                    foreach (Criteria criteria in this.Criterias)
                    {
                        var box = new CollapsedCriteriaBox();
                        box.Initialize(this.Diagram, this.DesignContext, criteria);
                        box.UpdateContent();
                        this.Objects.Add(box);

                        if (lastAnchor != null)
                        {
                            Link link = GraphicHelper.CreateLink(lastAnchor, box, out lastAnchor);
                            this.Objects.Add(link);
                        }
                        else
                        {
                            // With no anchor to link from, the box stays unlinked and its own
                            // anchor becomes the start of the next link.
                            lastAnchor = GraphicHelper.GetOrCreateAnchor(box);
                        }
                    }
                }
                else
                {
                    // show a dummy object
                    GraphicObject dummy = Factory.CreatePlaceHolder(
                        Resources.GetString("Label_", "NoCriteriaDefined"));

                    this.Objects.Add(dummy);

                    // The placeholder is linked from start, and its own anchor then feeds the link
                    // to exit.
                    Link dummyLink = GraphicHelper.CreateLink(lastAnchor, dummy, out lastAnchor);
                    this.Objects.Add(dummyLink);
                    lastAnchor = GraphicHelper.GetOrCreateAnchor(dummy);
                }

                // Closes the chain into the exit symbol, whichever branch ran.
                Link link2 = GraphicHelper.CreateLink(lastAnchor, exit, out lastAnchor);
                this.Objects.Add(link2);

                // Layout runs only once all boxes and links are in place.
                this.PerformGraphLayout();
            }
            finally
            {
                this.EndUpdate();
            }
        }
    }
}
