/*
 * Shows a Criteria as a value-based task box and exposes its editable properties through a
 * property bag built lazily by reflection over the box; each change made through the bag redraws
 * the box.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript {

    public class CriteriaBox : ValueBasedTaskBox<JALLELIX.Xml.Scripting.Criteria>, IEditingPropertyProvider
     {

        #region Private Field

        private JALLELIX.PropertyBag.PropertyBag editingProperties;
        #endregion
        #region Initialize

        public CriteriaBox() { 
        }

        /// <summary>
        /// Rejects a null diagram or criteria before passing them to the base class setup.
        /// </summary>
        public void Initialize(Diagram diagram, DesignContext designContext, JALLELIX.Xml.Scripting.Criteria criteria) {
            if (diagram == null) {
                throw new ArgumentNullException("diagram");
            }

            if (criteria == null) {
                throw new ArgumentNullException("criteria");
            }
            OnInitialize(diagram, designContext, criteria);
            InitializeCommands();
        }
        #endregion
        #region CommandBinding

        private void InitializeCommands() {
        }
        #endregion
        #region IEditingPropertyProvider

        private void OnInitializePropertyBag() {
            editingProperties = ScriptingHelper.ReflectProperties(this);
            // Every value set through the bag calls UpdateContent, so edits show at once.
            editingProperties.SetValue+=new PropertyBag.PropertySpecEventHandler((sender, e) => {
                UpdateContent();
            });
        }


        JALLELIX.PropertyBag.PropertyBag IEditingPropertyProvider.EditingProperties
        {
            get {
                // Built on first request and reused afterwards.
                if (editingProperties == null) {
                    OnInitializePropertyBag();
                }
                return editingProperties;
            }
        }
        #endregion
    
    }
}
