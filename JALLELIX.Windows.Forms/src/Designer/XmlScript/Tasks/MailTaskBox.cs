/*
 * Shows a mail task in the diagram as a box holding a subject value box and a body task list,
 * joined by a link. The Subject and Body properties build their child boxes on first read from the
 * task's own Subject and Body and cache them. Initialize calls OnInitialize first, then reads both
 * properties, adds them with the link to Objects, and so creates the children. UpdateContent and
 * GetTreeNodes reuse the same cached children, so the diagram, the refresh and the tree all refer
 * to one subject box and one body box.
 */
using System.Collections.Generic;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks.Mail;
using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class MailTaskBox : ContainerTaskBox<MailTask>, ICommandBarItemProvider, ITaskContainer
    {
        /// <summary>
        /// Cached subject box, filled by the Subject getter on first read and returned unchanged
        /// after that.
        /// </summary>
        private GenericValueBasedTaskBox subject;
        private TaskListBox body;
        private CommandBarItemCollection commandBarItems;

        public GenericValueBasedTaskBox Subject
        {
            get
            {
                // Built once from Task.Subject using the box's Diagram and DesignContext, so the
                // first read has to come after OnInitialize, as it does in Initialize.
                if (subject == null)
                {
                    subject = new GenericValueBasedTaskBox();
                    subject.Initialize(Diagram, DesignContext, this.Task.Subject);
                }
                return subject;
            }
        }

        public TaskListBox Body
        {
            get
            {
                if (body == null)
                {
                    // The body box comes from Factory.Create with the task's Body and is cached
                    // like the subject.
                    body = Factory.Create(Diagram, DesignContext, Task.Body);
                }
                return body;
            }
        }

        public void Initialize(Diagram diagram, DesignContext designContext, MailTask task)
        {
            // Runs before the Subject and Body getters below, because they read Diagram,
            // DesignContext and Task.
            OnInitialize(diagram, designContext, task);
            Objects.Add(Subject);
            Objects.Add(Body);

            // The anchor handed back through the out parameter is not used. The link runs from the
            // subject's anchor, fetched or created, to the body box.
            Anchor dummy;
            Link link = GraphicHelper.CreateLink(GraphicHelper.GetOrCreateAnchor(Subject), Body, out dummy);
            Objects.Add(link);

            InitializeCommands();
        }

        private void InitializeCommands()
        {
        }

        public override void UpdateContent()
        {
            // Refreshes both children. Reading the properties builds a child that does not exist
            // yet.
            this.Subject.UpdateContent();
            this.Body.UpdateContent();
        }

        public static string GetDescription(MailTask task)
        {
            // The description comes from the subject's value. A task with no subject gets a fixed
            // placeholder instead.
            if (task.Subject != null)
            {
                return Factory.GetTaskDescription(task.Subject.Value);
            }
            else
            {
                return "<No subject>";
            }
        }

        public CommandBarItemCollection CommandBarItems
        {
            get
            {
                // Built once: a single MoveLeft item that starts a new group.
                if (commandBarItems == null)
                {
                    commandBarItems = new CommandBarItemCollection();
                    CommandBarItem command = new CommandBarItem(CommandStore.MoveLeft);
                    command.BeginGroup = true;
                    commandBarItems.Add(command);
                }
                return commandBarItems;
            }
        }

        public IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent)
        {
            yield return new TaskTreeNode(parent, parent.DesignContext, null, Subject, "Subject");
            // The body node points at Body.TaskBox rather than at the list box, while the subject
            // node uses its box directly.
            yield return new TaskTreeNode(parent, parent.DesignContext, null, Body.TaskBox, "Body");
        }
    }
}
