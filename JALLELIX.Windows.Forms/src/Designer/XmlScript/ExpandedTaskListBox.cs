/*
 * Shows a script's tasks as a chain running from a fixed start symbol to a fixed exit symbol.
 * Initialize puts both symbols on the canvas, and UpdateContent then rebuilds the chain between
 * them and lays out the graph. When graphics are added to or removed from the canvas,
 * OnChildrenHierarchyChanged copies the change into the owning panel's Tasks collection and flags
 * that panel for update. The class also offers New and TemplateList toolbar commands and stores
 * the XPath scope for child tasks.
 */
namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	using System;
	using System.Web;
	using System.Windows.Forms; 
    using System.Collections.Generic;

    using JALLELIX.Windows.Forms.Commands;
    using JALLELIX.Xml.Scripting;
	
    using ILOG.Diagrammer;
    using ILOG.Diagrammer.Graphic;
	
    
    /// <summary>
    /// Summary description for ExpandedTaskListBox.
    /// </summary>
    public class ExpandedTaskListBox : TaskListPanel, ICommandBarItemProvider, ITaskCanvas, IExpandedContainer, ITaskContainer
    {
        private CommandBarItemCollection commandBarItems;
        private string parentScope;

        /// <summary>
        /// Each canvas gets its own start and exit symbols, which Initialize records in
        /// persistentObjects; that list is passed to UpdateTaskList on every UpdateContent.
        /// </summary>
        private GraphicObject start = SymbolHelper.Start;
        private GraphicObject exit  = SymbolHelper.Exit;

        private List<GraphicObject> persistentObjects = 
            new List<GraphicObject>(); 

        public ExpandedTaskListBox()
        {
        }

        public override void Initialize(Diagram diagram, DesignContext designContext, TaskCollection taskList)
        {
            base.Initialize (diagram, designContext, taskList);

            // Initialize must run before UpdateContent, so that both symbols are already on the
            // canvas when tasks are chained between them.
            Objects.Add(start); 
            persistentObjects.Add(start);
            Objects.Add(exit); 
            persistentObjects.Add(exit);
        }
    
        public override void UpdateContent()
        {
            try 
            { 
                // UpdateTaskList starts from the start symbol's anchor and returns the last anchor
                // in the chain, and a final link joins that anchor to exit. EndUpdate sits in
                // finally so the update batch is closed even if building the chain throws.
                BeginUpdate(); 

                ILOG.Diagrammer.Anchor anchor = 
                    GraphicHelper.GetOrCreateAnchor(start); 

                anchor = 
                    UpdateTaskList(anchor, persistentObjects);

                Link link = GraphicHelper.CreateLink(anchor, exit, out anchor); 

                Objects.Add(link); 

            } 
            finally 
            { 
                EndUpdate(); 
            } 

            // Layout runs only after EndUpdate has closed the batch, and it is called twice in a
            // row.
            PerformGraphLayout();
            PerformGraphLayout();
        }

        protected override void OnChildrenHierarchyChanged(ChildrenHierarchyChangeEventArgs args)
        {
            // The parent comes from the event, with the diagram's content panel as a fallback. No
            // syncing happens while that panel is updating or disposed, so changes made during its
            // own rebuild are not copied back into Tasks.
            TaskListPanel parent = args.Parent as TaskListPanel;

            if(parent == null ) 
            {
                parent = Diagram.Content as TaskListPanel;
            }

            if(parent != null && !parent.IsUpdating && !parent.IsDisposed) 
            { 
                foreach( GraphicObject obj in args.Children ) 
                {  
                    if(!obj.IsDisposing) 
                    { 
                        ITaskGraphic taskObj = 
                            ScriptingHelper.FindParentTask(
                            obj); 

                        if(taskObj != null) 
                        {
                            // A removal drops the task only if it is listed, and an addition
                            // appends it only if it is absent, so Tasks never gets duplicates;
                            // only an actual change sets needUpdate.
                            if(args.Action == 
                                ChildrenHierarchyChangeAction.Removed) 
                            {
                                if(parent.Tasks.IndexOf(taskObj.Task) > -1)
                                {
                                    parent.Tasks.Remove(
                                        taskObj.Task); 
                                    
                                    parent.needUpdate = true;
                                } 
                            }
                            else if(args.Action == 
                                ChildrenHierarchyChangeAction.Added)
                            {
                                if(parent.Tasks.IndexOf(
                                    taskObj.Task) < 0) 
                                {
                                    parent.Tasks.Add(taskObj.Task); 
                                    parent.needUpdate = true;
                                }
                            }
                        }
                        else if(obj is Link) 
                        {
                            obj.Dispose();
                        }
                    } 
                } 
            }
            
            // The base handler runs in every case, including when syncing was skipped.
            base.OnChildrenHierarchyChanged (args);
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get
            {
                // Built once on first access; New and TemplateList each start their own toolbar
                // group.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    CommandBarItem item;

                    item = new CommandBarItem(CommandStore.New);
                    item.BeginGroup = true;
                    commandBarItems.Add(item);

                    item = new CommandBarItem(CommandStore.TemplateList);
                    item.BeginGroup = true;
                    commandBarItems.Add(item);
                }

                return commandBarItems;
            }
        }

        #endregion

        #region ITaskCanvas Members

        /// <summary>
        /// An xpath to the node that contains the context for child tasks added
        /// to this canvas.
        /// </summary>
        string ITaskCanvas.ParentScopePath
        {
            get
            {
                return this.parentScope;
            }
            set
            {
                this.parentScope = value;
            }
        }

        #endregion
    }
}
