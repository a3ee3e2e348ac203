/*
 * Shows a column collection as a vertical flow diagram: a start symbol, one collapsed box per
 * column joined by links, and an exit symbol, with a placeholder when the collection is empty.
 * Initialize must run first; it stores the collection and design context, sets a hierarchical
 * layout flowing to the bottom, adds start and exit once and binds the New and Delete commands.
 * UpdateContent rebuilds everything between start and exit from Columns and lays the diagram out
 * again. The New and Delete handlers change Columns and then call UpdateContent, so the collection
 * alone decides what is drawn.
 */
using System;
using System.Collections.Generic;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer.GraphLayout;

namespace JALLELIX.Windows.Forms.Designer.XmlScript {
    /// <summary>
    /// Subclasses only choose which concrete column type is created, through CreateNewColumn;
    /// drawing, tree nodes and commands all work on the shared Column base.
    /// </summary>
    public abstract class BaseColumnCollectionBox<ColumnType> :
        ContentPanel<Diagram>, IDiagramObject<Diagram>, IUpdateSupport, ITaskCanvas,
        IExpandedContainer, ITaskContainer, Commands.ICommandBarItemProvider
        where ColumnType :
        JALLELIX.Xml.Scripting.Column {

        

        #region Private Fields
        /// <summary>
        /// Built by the ICommandBarItemProvider property on first request and reused afterwards.
        /// </summary>
        private Commands.CommandBarItemCollection commandBarItems;
        /// <summary>
        /// Only stored and returned through ITaskCanvas.ParentScopePath; nothing else in this class
        /// reads it.
        /// </summary>
        private String parentScope;
        private JALLELIX.Xml.Scripting.ColumnCollection<ColumnType> columns;
        private GraphicObject start = SymbolHelper.Start;
        private GraphicObject exit = SymbolHelper.Exit;
        /// <summary>
        /// Holds start and exit, the two objects added once in Initialize; UpdateContent passes
        /// this list to the clearing step because it links to them again but never re-adds them.
        /// </summary>
        private List<GraphicObject> persistentObjects = new List<GraphicObject>();
        #endregion

        #region Protected

        /// <summary>
        ///     Create an new instance of ColumnType
        /// </summary>
        protected abstract ColumnType CreateNewColumn();

        #endregion

        #region ColumnCollectionBox
        /// <summary>
        /// Leaves Columns null, so UpdateContent, CanDropChild and the command handlers need
        /// Initialize to have run first.
        /// </summary>
        public BaseColumnCollectionBox() {
        }
        #endregion
        
        #region JALLELIX.Xml.Scripting
        
        /// <summary>
        ///     Gets the ColumnCollection of this instance, which was initialized by Initialize
        /// </summary>
        public JALLELIX.Xml.Scripting.ColumnCollection<ColumnType> Columns {
            get {
                return columns;
            }
        }
        #endregion
        #region DesignContext
        /// <summary>
        /// The DesignContext of this instance
        /// </summary>
        public DesignContext DesignContext { get; private set; }
        #endregion
        #region Initialize
        /// <summary>
        /// Initializes the instance
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="designContext"></param>
        /// <param name="columns"></param>
        public void Initialize(Diagram diagram, DesignContext designContext,
            JALLELIX.Xml.Scripting.ColumnCollection<ColumnType> columns) {
            if (diagram == null) {
                throw new ArgumentNullException("diagram");
            }

            if (columns == null) {
                throw new ArgumentNullException("columns");
            }
            OnInitialize(diagram);
            this.columns = columns;
            this.DesignContext = designContext;
            // setup the diagram properties
            GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.Bottom);

            // build the Columns
            Objects.Add(start);
            persistentObjects.Add(start);
            Objects.Add(exit);
            persistentObjects.Add(exit);

            // Binds New and Delete to the handlers below, which rely on columns having been stored
            // above.
            InitializeCommands();
        }
        #endregion
        #region CommandBinding
        private void InitializeCommands() {
            var newCommand = new Commands.CommandBinding(Commands.CommandStore.New);
            newCommand.Execute += new Commands.ExecuteEventHandler(newCommand_Execute);
            this.CommandBindings.Add(newCommand);

            var deleteCommand = new Commands.CommandBinding(Commands.CommandStore.Delete);
            deleteCommand.Execute += deleteCommand_Execute;
            this.CommandBindings.Add(deleteCommand);
        }
        #endregion
        #region Drop Support

        /// <summary>
        ///     Determines whether the given object can be dropped into this instance
        /// </summary>
        public override bool CanDropChild(GraphicObject obj) {
            ColumnBox box = obj as ColumnBox;
            // Accepts only a ColumnBox whose task is not already in Columns, so a drop cannot list
            // the same column twice.
            return box != null && Columns.IndexOf(box.Task as ColumnType) < 0;
        }
        #endregion
        #region Update Support

        /// <summary>
        ///     Called to update the content of this instance
        /// </summary>
        public void UpdateContent() {
            try {
                // BeginUpdate and EndUpdate bracket the rebuild; the finally block ends the update
                // even when creating a box or the layout throws.
                BeginUpdate();
                DisposeAllChilds(persistentObjects);

                // a is the anchor the next link starts from. For columns A and B this yields
                // start→A, then A→B from the returned anchor, then B→exit after the loop.
                Anchor a = GraphicHelper.GetOrCreateAnchor(start);

                if (Columns.Count > 0) {
                    // add the task boxes
                    foreach (ColumnType t in this.Columns) {
                        JALLELIX.Xml.Scripting.Column task = t;
                        CollapsedColumnBox box = new CollapsedColumnBox();
                        box.Initialize(Diagram, DesignContext, task);
                        box.UpdateContent();
                        Objects.Add(box);

                        if (a != null) {
                            // The out argument replaces a, so each new link starts where the
                            // previous one ended.
                            Link l = GraphicHelper.CreateLink(a, box, out a);
                            this.Objects.Add(l);
                        } else {
                            // With no start anchor, the first box becomes the chain origin and
                            // gets no incoming link.
                            a = GraphicHelper.GetOrCreateAnchor(box);
                        }
                    }
                } else {
                    // An empty collection still draws start → placeholder → exit, so a path is
                    // always shown.
                    GraphicObject placeholder = Factory.CreatePlaceHolder(Resources.GetString("Label_", "NoColumnDefined"));
                    this.Objects.Add(placeholder);
                    Link linkFromStartToPlaceholder = GraphicHelper.CreateLink(a, placeholder, out a);
                    this.Objects.Add(linkFromStartToPlaceholder);
                }
                // add the exit
                Link linkFromLastToExit = GraphicHelper.CreateLink(a, exit, out a);
                this.Objects.Add(linkFromLastToExit);

                
                PerformGraphLayout();
            } finally {
                EndUpdate();
            }
        }

        #endregion

        #region ICommandBarItemProvider
        Commands.CommandBarItemCollection Commands.ICommandBarItemProvider.CommandBarItems {
            get {
                // Created once per instance; New and Delete each begin their own group.
                if (commandBarItems == null) {
                    commandBarItems = new Commands.CommandBarItemCollection();

                    var newCommand = new Commands.CommandBarItem(Commands.CommandStore.New);
                    newCommand.BeginGroup = true;
                    commandBarItems.Add(newCommand);

                    var deleteCommand = new Commands.CommandBarItem(Commands.CommandStore.Delete);
                    deleteCommand.BeginGroup = true;
                    commandBarItems.Add(deleteCommand);
                }
                return commandBarItems;
            }
        }
        #endregion

        #region ITaskContainer

        /// <summary>
        /// Yields one node per column lazily, so Factory.Create runs again on each enumeration; the
        /// node carries no task, only the created graphic and the column name.
        /// </summary>
        IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent) {
            foreach (ColumnType var in this.Columns) {
                GraphicObject top = Factory.Create(this.Diagram, DesignContext, var);
                yield return new TaskTreeNode(parent, parent.DesignContext, (JALLELIX.Xml.Scripting.ITask)null, top, var.Name);
            }
        }
        #endregion
        #region ITaskCanvas

        String ITaskCanvas.ParentScopePath {
            get {
                return parentScope;
            }
            set {
                parentScope = value;
            }
        }
        #endregion
        #region Internal Classes

        /// <summary>
        /// Compact box for one column: the title shows its name, the description shows its value,
        /// and its tree has that value as the only child.
        /// </summary>
        private class CollapsedColumnBox : CollapsedTaskBox<JALLELIX.Xml.Scripting.Column>,
            ITaskContainer {

            #region CollapsedTaskBox

            /// <summary>
            ///     Initialize the instance
            /// </summary>
            public void Initialize(Diagram diagram, DesignContext designContext, JALLELIX.Xml.Scripting.Column column) {
                OnInitialize(diagram, designContext, column);
            }

            /// <summary>
            ///     This method is called when the content of the instance need to be udpate
            /// </summary>
            public override void UpdateContent() {
                this.Title.Text = this.Task.Name;
                // When Value is null the description keeps whatever text it had before.
                if (this.Task.Value != null)
                    this.Description.Text =
                        Factory.GetTaskDescription(this.Task.Value);
            }
            #endregion
            #region ITaskContainer

            IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent) {
                // A column without a value yields no child node.
                if (this.Task.Value != null) {
                    yield return new TaskTreeNode(
                        parent, parent.DesignContext, this.Task.Value);
                }
            }
            #endregion
            
        }
        #endregion

        #region Command Handler
        
        /// <summary>
        /// Adds a column named by the user and redraws; the instance comes from the subclass
        /// through CreateNewColumn.
        /// </summary>
        private void newCommand_Execute(Commands.ExecuteEventArgs e) {
            // ask user for a name
            using (InputDialog id = new InputDialog()) {
                id.InputEntry = Resources.GetString("New_", "Column");
                id.InputEntryDescription = Resources.GetString("Label_", "PleaseEnterColumnName");

                // On Cancel nothing changes, yet the command is still marked handled below.
                if (id.ShowDialog(Diagram) == System.Windows.Forms.DialogResult.OK) {
                    ColumnType column = CreateNewColumn();
                    column.Name = id.InputEntry;
                    this.Columns.Add(column);
                    UpdateContent();
                }
            }
            e.Handled = true;
        }

        private void deleteCommand_Execute(Commands.ExecuteEventArgs e) {
            // Removes the column of every selected collapsed box; other selected objects are
            // ignored.
            foreach (GraphicObject obj in Diagram.Selection.GetSelectedObjects()) {
                CollapsedColumnBox cb = obj as CollapsedColumnBox;
                if (cb != null) {
                    Columns.Remove(cb.Task as ColumnType);
                    e.Handled = true;
                }
            }
            // Handled is true only if a column was removed, so the diagram is rebuilt once after
            // all removals and not at all when nothing matched.
            if (e.Handled) {
                UpdateContent();
            }
        }
        #endregion
    }

    
}
