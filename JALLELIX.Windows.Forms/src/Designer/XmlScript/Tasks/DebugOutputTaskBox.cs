/*
 * Collapsed diagram box for a debug output task, described by its Text and offering the shared
 * collapsed-task context menu.
 */
using JALLELIX.Xml.Scripting.Tasks;
using ILOG.Diagrammer;
using ILOG.Diagrammer.GraphLayout;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
    public class DebugOutputTaskBox : CollapsedTaskBox<DebugOutputTask>, ICommandBarItemProvider
    {
        public DebugOutputTaskBox()
        { 
        }

        public void Initialize(Diagram diagram, DesignContext designContext, DebugOutputTask task)
        {
            base.OnInitialize(diagram, designContext, task);
        }

        public static string GetDescription(DebugOutputTask task)
        {
            return task.Text;
        }

        #region ICommandBarItemProvider Members

        /// <summary>
        /// Implemented explicitly, so it is reached only through an ICommandBarItemProvider
        /// reference.
        /// </summary>
        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get { return ContextMenuHelper.CollapsedTaskMenu; }
        }

        #endregion
    }
}
