using System;
using System.ComponentModel;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
    /// <summary>
    /// Base class for PropertyUserControls, a type of user control
    /// that can be containerized by reusable propery dialog classes.
    /// </summary>
    public class PropertyUserControl : UserControlBase
    {
        private bool isDirty;
        private IContainer components;

        #region Constructors and Destructor

        public PropertyUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates that the property values have been modified.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                return isDirty;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Event that is raised when the property values have changed.
        /// </summary>
        public event EventHandler<EventArgs> Change;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Handlers always receive EventArgs.Empty, whatever args are passed in.
        /// </summary>
        protected void OnChange(EventArgs e)
        {
            if (Change != null)
            {
                Change(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises Change even when the control was already dirty.
        /// </summary>
        protected void SetDirty(EventArgs e)
        {
            isDirty = true;
            OnChange(e);
        }

        protected void ClearDirty(EventArgs e)
        {
            isDirty = false;
            OnChange(e);
        }

        /// <summary>
        /// Attaching the same child twice makes each of its changes raise the parent's Change
        /// twice. Undo with DetachChildPropertyControl.
        /// </summary>
        protected void AttachChildPropertyControl(PropertyUserControl child)
        {
            child.Change += ChildChanged;
        }

        protected void DetachChildPropertyControl(PropertyUserControl child)
        {
            child.Change -= ChildChanged;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The parent's flag copies whichever child raised last. A child that clears itself
        /// therefore also clears the parent while another child stays dirty. Change is raised
        /// either way.
        /// </summary>
        private void ChildChanged(object sender, EventArgs e)
        {
            PropertyUserControl propertyUserControlChild = sender as PropertyUserControl;
            if (propertyUserControlChild != null)
            {
                isDirty = propertyUserControlChild.IsDirty;
            }
            OnChange(e);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
