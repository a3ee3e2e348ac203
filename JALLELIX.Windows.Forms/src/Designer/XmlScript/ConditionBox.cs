using System.Xml.Serialization;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml.XPath;

using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Xml.Scripting;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    /// <summary>
    /// Represents a visual reqpesentation of a <see cref="ConditionType"/> instance.
    /// </summary>
    public class ConditionBox : CollapsedTaskListBox, IUpdateSupport, ICommandBarItemProvider
    {
        // Fields
        private Condition condition;
        /// <summary>
        /// Added to this shape's Anchors in Initialize; null until Initialize has run.
        /// </summary>
        private Anchor performAnchor;

        /// <summary>
        /// Created on first access by the explicit interface property, so it is never returned as
        /// null.
        /// </summary>
        private CommandBarItemCollection commandBarItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionBox"/> class.
        /// </summary>
        public ConditionBox()
            : base()
        {
        }

        /// <summary>
        /// Gets the <see cref="Condition"/> template being represented.
        /// </summary>
        public Condition Condition
        {
            get
            {
                return this.condition;
            }
        }

        /// <summary>
        /// Gets the performance <see cref="Anchor"/>.
        /// </summary>
        public Anchor PerformAnchor
        {
            get
            {
                return this.performAnchor;
            }
        }

        /// <summary>
        /// Initializes the specified <paramref name="diagram"/>.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="designContext">The design context.</param>
        /// <param name="condition">The <see cref="Condition"/> to be represented.</param>
        public void Initialize(Diagram diagram, DesignContext designContext, Condition condition)
        {
            // The base call runs before the fields are set, so anything the base does during
            // initialization sees condition and performAnchor still null.
            base.Initialize(diagram, designContext, condition);

            this.condition = condition;
            // The fill is taken from the diagram's colour scheme, so condition boxes follow
            // whatever palette the diagram supplies.
            this.Fill = diagram.Colors.GetConditionFillPattern();

            // Padding between the border and the text
            this.TextAppearance.Margins = new Margins(5, 5, 5, 5);
            this.Size = new Size2D(140, 80);

            // Create the PerformAnchor
            // Position
            this.performAnchor = new BoundsAnchor(AnchorPosition.Bottom);
            // ManyConnections lets several links leave the bottom anchor, so a condition can point
            // to more than one following task.
            this.performAnchor.ConnectionType = AnchorConnectionType.ManyConnections;
            this.Anchors.Add(this.performAnchor);
        }

        /// <summary>
        /// Undates the content.
        /// </summary>
        public void UpdateContent()
        {
            string text;

            // No tasks shows a "no task assigned" label; one task shows that task's own text; two
            // or more show a generic "Condition" label.
            if (this.Definition.Count == 0)
            {
                text = BasicShape.Resources.GetString("Label_", "NoScriptingTaskAssigned");
            }
            else if (this.Definition.Count == 1)
            {
                text = Factory.GetTaskDescription(this.Definition[0]);

                // A task with no description falls back to its name, so the box never shows an
                // empty label for a single task.
                if (string.IsNullOrEmpty(text))
                {
                    text = Factory.GetTaskName(this.Definition[0]);
                }
            }
            else
            {
                text = BasicShape.Resources.GetString("Label_", "Condition");
            }

            this.Text = text;
        }

        #region ICommandBarItemProvider Members

        CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
        {
            get
            {
                if (this.commandBarItems == null)
                {
                    this.commandBarItems = new CommandBarItemCollection();
                }

                return this.commandBarItems;
            }
        }

        #endregion
    }
}
