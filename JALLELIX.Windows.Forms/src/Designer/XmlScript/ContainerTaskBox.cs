/*
 * Base class for diagram panels that draw a container task together with the child glyphs it
 * holds. A subclass calls OnInitialize first, which stores the task and design context, sets the
 * tooltip and applies the diagram's default margins. It may then call LinkChildToStart once per
 * child, so every child hangs off one shared start glyph by a labelled link. The editing property
 * bag is built lazily on first access through IEditingPropertyProvider. Each value later set
 * through that bag calls the subclass's UpdateContent, so the drawing follows the edit.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.XPath;

using JALLELIX.PropertyBag;
using JALLELIX.Windows.Forms;
using JALLELIX.Xml.Scripting;

using ILOG.Diagrammer;
using ILOG.Diagrammer.Graphic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    /// <summary>
    /// Represents a visual representation of a container task.
    /// </summary>
    public abstract class ContainerTaskBox<TaskType> : ContentPanel<Diagram>, IUpdateSupport, ITaskGraphic, IScriptGraphic, IEditingPropertyProvider
        where TaskType : ITask
    {
        /// <summary>
        /// Start glyph, filled in on first read of Start and then reused for every link made by
        /// LinkChildToStart.
        /// </summary>
        private GraphicObject start;
        private TaskType task;
        private PropertyBag.PropertyBag editingProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerTaskBox"/> class.
        /// </summary>
        protected ContainerTaskBox()
            : base()
        {
        }

        protected GraphicObject Start
        {
            get
            {
                // Fetched from SymbolHelper.Start only once; later reads return this cached
                // object, so all children of this box link to the same glyph.
                if (this.start == null)
                {
                    this.start = SymbolHelper.Start;
                }

                return this.start;
            }
        }

        public TaskType Task
        {
            get
            {
                return this.task;
            }
        }

        /// <summary>
        /// Changes the graphic shape properties.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="designContext">Design context.</param>
        /// <param name="task">The task.</param>
        protected virtual void OnInitialize(Diagram diagram, DesignContext designContext, TaskType task)
        {
            // The task stored here is what Task, ITaskGraphic.Task and IScriptGraphic.Definition
            // return.
            this.task = task;
            this.DesignContext = designContext;
            this.ToolTip = Factory.GetTaskTooltip(task);

            base.OnInitialize(diagram);

            // Border margins use the diagram's default, and item margins use the variant called
            // with 1.0f.
            this.BorderMargins = diagram.GetDefaultMargins();
            this.ItemsMargins = diagram.GetDefaultMargins(1.0f);
        }

        /// <summary>
        /// Adds the start glyph only if it is not already present, so linking several children does
        /// not add it twice. Then adds the child, and then a link from an anchor on the start glyph
        /// to the child, with text as the link label.
        /// </summary>
        protected void LinkChildToStart(GraphicObject glyph, string text)
        {
            if (!this.Objects.Contains(this.Start))
            {
                this.Objects.Add(this.Start);
            }

            this.Objects.Add(glyph);

            // Create an anchor on the start glyph
            Anchor anchor1;
            Link link = GraphicHelper.CreateLink(
                GraphicHelper.GetOrCreateAnchor(this.Start), glyph, out anchor1);

            link.Text = text;
            this.Objects.Add(link);
        }

        /// <summary>
        /// By default reflects this box's own properties through ScriptingHelper; an override may
        /// build another bag or leave it null.
        /// </summary>
        protected virtual void OnInitializePropertyBag()
        {
            this.EditingProperties = ScriptingHelper.ReflectProperties(this);
        }

        #region IEditingPropertyProvider Members

        PropertyBag.PropertyBag IEditingPropertyProvider.EditingProperties
        {
            get
            {
                // If the bag is still null after OnInitializePropertyBag, the next access tries
                // again. The SetValue handler is attached only in the pass that creates the bag.
                if (this.EditingProperties == null)
                {
                    OnInitializePropertyBag();

                    if (this.EditingProperties != null)
                    {
                        this.EditingProperties.SetValue += 
                            delegate(object sender, PropertySpecEventArgs e)
                            {
                                UpdateContent();
                            };
                    }
                }

                return this.EditingProperties;
            }
        }

        protected PropertyBag.PropertyBag EditingProperties
        {
            get
            {
                return this.editingProperties;
            }
            set
            {
                this.editingProperties = value;
            }
        }

        #endregion
        #region ITaskGraphic Members

        ITask ITaskGraphic.Task
        {
            get
            {
                return this.Task;
            }
        }

        public DesignContext DesignContext
        {
            get;
            private set;
        }

        #endregion
        #region IScriptGraphic Members

        object IScriptGraphic.Definition
        {
            get
            {
                return this.Task;
            }
        }

        #endregion

        #region IUpdateSupport Members

        /// <summary>
        /// Called by the bag's SetValue handler after each property edit, so subclasses must redraw
        /// from the current task state.
        /// </summary>
        public abstract void UpdateContent();

        #endregion

    }
}
