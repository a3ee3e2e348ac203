/*
 * Shows a project's tasks as an expanded task box on a diagram, and reports the diagram's root
 * XPath as its scripting scope.
 */
using ILOG.Diagrammer.Graphic;
using ILOG.Diagrammer;
using JALLELIX.Xml.Scripting;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    public class ProjectBox : ExpandedTaskListBox, IScriptingScopeProvider
    {
        private DesignContext context;

        public ProjectBox()
            : base()
        { 
        }

        public void Initialize(Diagram diagram, DesignContext designContext)
        {
            context = designContext;
            // The task collection passed on is always the project's own, so callers supply only
            // the diagram and the design context.
            Initialize(diagram, designContext, designContext.Project.Tasks);
        }

        #region IScriptingScopeProvider Members

        string IScriptingScopeProvider.GetScopePath()
        {
            return this.Diagram.RootXPath;
        }

        #endregion
    }
}
