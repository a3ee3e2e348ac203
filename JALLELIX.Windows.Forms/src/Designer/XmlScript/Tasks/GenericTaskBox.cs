/*
 * Shows any task in collapsed form as a single auto-sized box. Its description text comes from the
 * factory's description of the task and is drawn left-aligned in a monospaced font.
 */
using System;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class GenericTaskBox : CollapsedTaskBox<ITask>, ICommandBarItemProvider
    {
        public GenericTaskBox()
            : base()
        { }

        public void Initialize(Diagram diagram, DesignContext designContext, ITask task)
        {
            this.OnInitialize(diagram, designContext, task);
            // AutoSize lets the box grow to fit the description text.
            this.AutoSize = true;
            this.TextAppearance = new TextAppearance();
            this.TextAppearance.HorizontalAlignment = HorizontalTextAlignment.Left;
            this.TextAppearance.VerticalAlignment = VerticalTextAlignment.Center;
            this.TextAppearance.Font = new System.Drawing.Font("Lucida Console", 9F);

            InitializeCommands();
        }

        public override void UpdateContent()
        {
            base.UpdateContent();

            // When Task is null, the description is left as the base class set it.
            if (Task != null)
            {
                this.Description.Text = Factory.GetTaskDescription(Task);
            }
        }

        private void InitializeCommands()
        {
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            // This uses the collapsed-task context menu rather than the standard task menu.
            get { return ContextMenuHelper.CollapsedTaskMenu; }
        }

        #endregion
    }
}
