/*
 * Shows an ordered task collection as a vertical chain of task graphics inside a diagram panel,
 * and wires commands to reorder, delete, add and template-insert tasks. Initialize must run once
 * first: it stores the collection and design context, sets up layout and binds the commands;
 * ReInitialize later swaps the collection and context under the same handlers. Each handler that
 * changes the collection then calls the derived UpdateContent and marks the diagram dirty. Derived
 * classes rebuild their graphics through UpdateTaskList. The primary selection is mapped back to
 * its task with FindParentTask, and that task's index in Tasks decides which commands are enabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer.GraphLayout;
using System.Xml;
using JALLELIX.Windows.Forms.Commands;
using System.Windows.Forms;
using System.IO;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Web.Services.Description;
using JALLELIX.Configuration;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    /// <summary>
    /// Represent a panel containing a list of scripting tasks. This class is an abstract base for the two scripting panels in the Schema and the XInclude xml schema elements.
    /// </summary>
    public abstract class TaskListPanel : ContentPanel<Diagram>, IUpdateSupport, ITaskContainer
    {
        /// <summary>
        /// The list of tast to be displayed.
        /// </summary>
        private TaskCollection tasks;

        /// <summary>
        /// When overridden in a derived class, will update the panel according to the specified tasks.
        /// </summary>
        public abstract void UpdateContent();

        /// <summary>
        /// Create a new instance of the TaskListPanel class.
        /// </summary>
        protected TaskListPanel()
        {
        }

        /// <summary>
        /// Get the tasks displayed by this panel.
        /// </summary>
        public TaskCollection Tasks
        {
            // Returns the same collection instance given to Initialize or ReInitialize, so the
            // commands below edit the caller's collection in place; it is null until Initialize
            // runs.
            get { return this.tasks; }
        }

        /// <summary>
        /// Get the design context used within each of those tasks.
        /// </summary>
        public DesignContext DesignContext { get; private set; }

        /// <summary>
        /// Initialize this panel.
        /// </summary>
        /// <param name="diagram">The diagram of this panel.</param>
        /// <param name="designContext">The design context of this panel.</param>
        /// <param name="taskList">The tasks to be displayed in this panel.</param>
        public virtual void Initialize(Diagram diagram, DesignContext designContext, TaskCollection taskList)
        {
            // Called before the lines below, which read this.Diagram rather than the diagram
            // parameter.
            base.OnInitialize(diagram);
            this.tasks = taskList;
            this.DesignContext = designContext;
            this.BorderMargins = this.Diagram.GetDefaultMargins();
            this.Background = diagram.Colors.GetTaskListFillPattern();
            GraphicHelper.SetHierarchicalLayout(this, LayoutFlowDirection.Vertical);
            this.LayoutRecursively = true;
            // Commands are bound last; the handlers read Tasks and DesignContext when they run,
            // not when they are bound, so a later ReInitialize is seen without rebinding.
            this.InitializeCommands();
        }

        /// <summary>
        /// Reinitialize this panel with new task list an design context.
        /// </summary>
        /// <param name="designContext">The new design context</param>
        /// <param name="taskList">The new task list.</param>
        public void ReInitialize(DesignContext designContext, TaskCollection taskList)
        {
            // Layout and command bindings from Initialize are not redone here, so Initialize must
            // have been called before.
            this.tasks = taskList;
            this.DesignContext = designContext;
            this.UpdateContent();
        }

        /// <summary>
        /// Add behavior to all commands related to this panel.
        /// </summary>
        private void InitializeCommands()
        {
            // MoveUp
            CommandBinding mo = new CommandBinding(CommandStore.MoveUp);
            // MoveUp is enabled only when the primary selection belongs to a task whose index in
            // this collection is above 0.
            mo.QueryState += delegate(QueryStateEventArgs e)
            {
                e.CanExecute = this.Diagram.Selection.SelectedCount > 0;
                if (e.CanExecute)
                {
                    // Reset so that a selection with no parent task leaves the command disabled.
                    e.CanExecute = false;
                    ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                    if (box != null)
                        e.CanExecute = this.Tasks.IndexOf(box.Task) > 0;
                }
            };
            mo.Execute += delegate(ExecuteEventArgs e)
            {
                ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                // Example: with tasks [A, B, C] and B selected at index 1, RemoveAt(1) leaves [A,
                // C] and Insert(0, B) gives [B, A, C]; QueryState has guaranteed index > 0.
                int index = this.Tasks.IndexOf(box.Task);
                this.Tasks.RemoveAt(index);
                this.Tasks.Insert(index - 1, box.Task);
                // Rebuilds the graphics from the new order; UpdateTaskList then reselects the
                // moved task at its new place.
                this.UpdateContent();
                this.Diagram.SetDirty();
                e.Handled = true;
            };
            this.CommandBindings.Add(mo);

            // MoveDown
            CommandBinding md = new CommandBinding(CommandStore.MoveDown);
            md.QueryState += delegate(QueryStateEventArgs e)
            {
                e.CanExecute = this.Diagram.Selection.SelectedCount > 0;
                if (e.CanExecute)
                {
                    e.CanExecute = false;
                    ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                    if (box != null)
                        e.CanExecute = this.Tasks.IndexOf(box.Task) < this.Tasks.Count - 1;
                }
            };
            md.Execute += delegate(ExecuteEventArgs e)
            {
                ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                // Example: with [A, B, C] and A at index 0, RemoveAt(0) leaves [B, C] and
                // Insert(1, A) gives [B, A, C].
                int index = this.Tasks.IndexOf(box.Task);
                this.Tasks.RemoveAt(index);
                this.Tasks.Insert(index + 1, box.Task);
                this.UpdateContent();
                this.Diagram.SetDirty();
                e.Handled = true;
            };
            this.CommandBindings.Add(md);

            // Delete
            CommandBinding d = new CommandBinding(CommandStore.Delete);
            // Delete is enabled when the primary selection belongs to a task that IndexOf finds in
            // this collection.
            d.QueryState += delegate(QueryStateEventArgs e)
            {
                e.CanExecute = this.Diagram.Selection.SelectedCount > 0;
                if (e.CanExecute)
                {
                    ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                    if (box != null)
                        e.CanExecute = this.Tasks.IndexOf(box.Task) > -1;
                    else
                        e.CanExecute = false;
                }
            };
            d.Execute += delegate(ExecuteEventArgs e)
            {
                ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
                int index = this.Tasks.IndexOf(box.Task);
                // Removes by task value rather than by the index looked up above.
                this.Tasks.Remove(box.Task);
                e.Handled = true;
                this.UpdateContent();
                this.Diagram.SetDirty();
                e.Handled = true;
            };
            this.CommandBindings.Add(d);


            // New shows a task picker for the design context's project; on OK each selected name
            // is created by the project and added in the order the dialog returns, then the panel
            // is rebuilt once.
            CommandBinding ne = new CommandBinding(CommandStore.New);
            ne.Execute += delegate(ExecuteEventArgs e)
            {
                using (NewTaskDialog dlg = new NewTaskDialog())
                {
                    dlg.Project = this.DesignContext.Project;
                    if (dlg.ShowDialog(this.Diagram) == DialogResult.OK)
                    {
                        foreach (string taskName in dlg.GetSelectedTasks())
                        {
                            ITask task = this.DesignContext.Project.CreateTask(taskName);
                            this.Tasks.Add(task);
                        }

                        this.UpdateContent();
                        this.Diagram.SetDirty();
                    }
                }
                // Marked handled even when the dialog is cancelled and the collection is
                // unchanged.
                e.Handled = true;
            };
            this.CommandBindings.Add(ne);


            // Builds one menu level at a time: the item's Arguments holds the category path being
            // opened, templates whose Category equals it become leaf items, and templates under it
            // add one submenu per next path segment.
            CommandBinding cb = new CommandBinding(CommandStore.TemplateList);
            cb.PopulateItems += delegate(PopulateItemsEventArgs e)
                {
                    e.Items.Clear();
                    // The template file is read again every time a level is populated, so edits to
                    // it show up the next time the menu opens.
                    TemplateList templateList = this.GetTemplateList();
                    string category = e.Arguments as string;
                    // A null argument is the root call; it is treated as the empty category, so
                    // templates with an empty Category are listed at the top.
                    if (category == null)
                        category = "";

                    Dictionary<string, CommandBarItem> categories = new Dictionary<string, CommandBarItem>();
                    foreach (Template template in templateList)
                    {
                        CommandBarItem item = null;
                        if (category == template.Category)
                        {
                            CommandBarItem templateItem = new CommandBarItem(CommandStore.Template);
                            // The Template object rides on the leaf item and is read back by the
                            // Template command's Execute handler.
                            templateItem.Arguments = template;
                            templateItem.Text = template.Name;
                            templateItem.LocalizationKey = ContentPanel<Diagram>.Resources.GetString("ScriptTemplate_", template.Name);
                            e.Items.Add(templateItem);
                        }
                        else if (string.IsNullOrEmpty(category) || template.Category.StartsWith(category))
                        {
                            // Example: with category "Xml" and Category "Xml\Transform\Basic",
                            // Substring(4) gives "Transform\Basic" and the first segment is
                            // "Transform"; at the root the same template gives "Xml".
                            string subcategory = "";
                            if (!string.IsNullOrEmpty(category))
                                subcategory = template.Category.Substring(category.Length + 1).Split('\\')[0];
                            else
                                subcategory = template.Category.Split('\\')[0];
                            // Keyed by segment, so many templates sharing a segment yield a single
                            // submenu.
                            if (!categories.TryGetValue(subcategory, out item))
                            {
                                item = new CommandBarItem(CommandStore.TemplateList);
                                item.LocalizationKey = ContentPanel<Diagram>.Resources.GetString("ScriptTemplateCategory_",subcategory);
                                // The submenu carries the full path, so opening it re-enters this
                                // handler one level deeper.
                                if (!string.IsNullOrEmpty(category))
                                    item.Arguments = category + "\\" + subcategory;
                                else
                                    item.Arguments = subcategory;
                                e.Items.Add(item);
                                categories[subcategory] = item;
                            }
                        }
                    }

                };
            this.CommandBindings.Add(cb);
            CommandBinding tm = new CommandBinding(CommandStore.Template);
            tm.Execute += delegate(ExecuteEventArgs e)
                {
                    // A null result from ProcessTemplate means the editor dialog was cancelled; it
                    // and an empty script both leave the tasks unchanged.
                    Template template = e.Arguments as Template;
                    string s = ProcessTemplate(template);
                    if (!string.IsNullOrEmpty(s))
                    {
                        XmlDocument doc = new XmlDocument();
                        // The script must be well-formed XML; the root element is only a wrapper,
                        // and its child elements are what Tasks.Load receives.
                        doc.LoadXml(s);
                        if (doc.DocumentElement != null)
                        {
                            XPathNavigator nav = doc.DocumentElement.CreateNavigator();
                            this.Tasks.Load(false, nav.SelectChildren(XPathNodeType.Element));
                        }
                        this.UpdateContent();
                        this.Diagram.SetDirty();
                    }
                };
            this.CommandBindings.Add(tm);
        }


        /// <summary>
        /// Returns an empty list when Diagram.TemplateFilePath does not exist, which leaves the
        /// template menu empty; otherwise fills it from the file and closes the stream.
        /// </summary>
        private TemplateList GetTemplateList()
        {
            TemplateList templateList = new TemplateList();
            if (File.Exists(this.Diagram.TemplateFilePath))
            {
                using (FileStream stream = File.OpenRead(this.Diagram.TemplateFilePath))
                {
                    XmlHelper.Deserialize(stream, templateList);
                }
            }
            return templateList;
        }

        /// <summary>
        /// Starts from template.Script and returns it unchanged when EditorType is empty. Otherwise
        /// the named type is created with its default constructor. A Control is shown in a
        /// TemplateDialog, and any result but OK returns null. An editor that is not a Control gets
        /// PreProcess and PostProcess back to back with no UI. A type that is neither leaves the
        /// script unchanged.
        /// </summary>
        private string ProcessTemplate(Template template)
        {
            string s = template.Script;
            if(!string.IsNullOrEmpty(template.EditorType))
            {
                object editorObject = Activator.CreateInstance(TypeHelper.GetType(template.EditorType,true));
                IScriptTemplateEditor editor = editorObject as IScriptTemplateEditor;
                Control control = editorObject as Control;
                if (control != null)
                {
                    using (TemplateDialog dlg = new TemplateDialog())
                    {
                        dlg.LoadEditor(control);
                        // PreProcess runs after the editor control is loaded into the dialog and
                        // before the dialog is shown; PostProcess runs only after OK.
                        if (editor != null)
                            s = editor.PreProcess(s);
                        if (dlg.ShowDialog(this.Diagram) == DialogResult.OK)
                        {
                            if (editor != null)
                                s = editor.PostProcess(s);
                        }
                        else
                            return null;
                    }
                }
                else if (editor != null)
                {
                    s = editor.PreProcess(s);
                    s = editor.PostProcess(s);
                }
                
            }
            return s;
        }

        /// <summary>
        /// Update this panel with a new list of tasks, keeping selection if possible.
        /// </summary>
        /// <param name="startAnchor">The anchor the first task is linked to.</param>
        /// <param name="persistentObjects">The child objects that are not disposed.</param>
        /// <returns>The anchor of the last displayed object.</returns>
        protected Anchor UpdateTaskList(Anchor startAnchor,ICollection<GraphicObject> persistentObjects)
        {
            // The selected task is captured before the old graphics are disposed, then matched by
            // reference against the new ones.
            ITask selectedTask = null;
            if (this.Diagram.Selection.SelectedCount > 0)
            {
               ITaskGraphic box = this.Diagram.Selection.PrimarySelection.FindParentTask();
               if (box != null)
                   selectedTask = box.Task;
            }
            // Children in persistentObjects are kept; every other child is rebuilt from Tasks
            // below.
            this.DisposeAllChilds(persistentObjects);
            Anchor prevAnchor = startAnchor;
            // An empty collection shows one placeholder label; with a null startAnchor it gets no
            // link and null is returned.
            if (this.Tasks.Count == 0)
            {
                GraphicObject placeHolder = Factory.CreatePlaceHolder(ContentPanel<Diagram>.Resources.GetString("Label_", "NoScriptingTaskAssigned"));
                this.Objects.Add(placeHolder);
                if (prevAnchor != null)
                {
                    Link link = GraphicHelper.CreateLink(prevAnchor, placeHolder, out prevAnchor);
                    this.Objects.Add(link);
                }
            }
            else
            {
                foreach (ITask task in this.Tasks)
                {
                    // Each task gets a fresh graphic, with ForceInplace passed through to the
                    // factory.
                    GraphicObject obj = Factory.Create(this.Diagram, this.DesignContext, task, true,this.ForceInplace);
                    this.Objects.Add(obj);
                    // Only the new graphic for the same task object is reselected, and only if it
                    // can be selected.
                    if (selectedTask != null && task == selectedTask && obj.CanSelect)
                        this.Diagram.Selection.AddSelectedObject(obj);
                    if (prevAnchor != null)
                    {
                        // CreateLink returns the link and moves prevAnchor to an anchor on obj, so
                        // the next task chains from this one.
                        Link link = GraphicHelper.CreateLink(prevAnchor, obj, out prevAnchor);
                        this.Objects.Add(link);
                    }
                    else
                        prevAnchor = GraphicHelper.GetOrCreateAnchor(obj);
                }
            }
            // The anchor of the last graphic, so a derived class can continue the chain after the
            // tasks.
            return prevAnchor;
        }

        /// <summary>
        /// False here; derived panels may override it to change what Factory.Create receives for
        /// every task.
        /// </summary>
        protected virtual bool ForceInplace
        {
            get { return false; }
        }

        /// <summary>
        /// Determine if a graphic object can be dropped in this panel or not.
        /// </summary>
        /// <param name="obj">The graphic object that may be dropped in this panel.</param>
        /// <returns>True if the graphic object is accepted or not.</returns>
        public override bool CanDropChild(GraphicObject obj)
        {
            // Refuses graphics with no parent task and graphics whose task is already in this
            // collection.
            ITaskGraphic task = obj.FindParentTask();
            return task != null && this.Tasks.IndexOf(task.Task) < 0;
        }

        /// <summary>
        /// Called when the panel is laid out. It updates the panel if needed.
        /// </summary>
        /// <param name="args">The event args.</param>
        protected override void OnLayout(EventArgs args)
        {
            // Cleared before UpdateContent, so a layout raised during the rebuild does not start a
            // second rebuild.
            if (this.needUpdate)
            {
                this.needUpdate = false;
                this.UpdateContent();
            }
            base.OnLayout(args);
        }

        /// <summary>
        /// Indicate if the diagram need to be updated after this panel got focus.
        /// </summary>
        internal bool needUpdate;

        /// <summary>
        /// Return an enumeration of tree nodes represented by this panel. This method is used to navigate through the script and return visitable nodes.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <returns>The collection of tee nodes represented by this panel.</returns>
        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            // Evaluated lazily, so Tasks is read when the caller enumerates; each node takes the
            // parent's DesignContext, not the panel's.
            foreach (ITask task in this.Tasks)
            {
                TaskTreeNode node = new TaskTreeNode(parent, parent.DesignContext, task);
                yield return node;
            }
        }
    }
}
