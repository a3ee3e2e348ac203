/*
 * Base user control that creates localization and command extenders and an error provider attached
 * to itself. It gives derived controls the shared resource and icon services and the service site
 * of their hosting form. The SetControlError overloads look up a message by resource key and show
 * it beside a control, and ClearControlError removes it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms
{
    public class UserControlBase : UserControl
    {
        public UserControlBase()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.localization = new JALLELIX.Windows.Forms.LocalizationExtender();
            this.commands = new JALLELIX.Windows.Forms.CommandExtender();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // UserControlBase
            // 
            this.Name = "UserControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }


        #region Resources

        /// <summary>
        /// Looked up on every access.
        /// </summary>
        protected static IResourceService Resources
        {
            get { return ServiceContainer.Get<IResourceService>(); }
        }

        protected static IIconService Icons
        {
            get { return ServiceContainer.Get<IIconService>(); }
        }

        

        #endregion

        #region Services

        /// <summary>
        /// Null when the control is not on a form or its form is not a FormBase.
        /// </summary>
        public ServiceSite Services
        {
            get
            {
                var form = this.FindForm() as FormBase;
                if (form != null)
                {
                    return form.Services;
                }
                return null;
            }        
        }

        #endregion

        #region Error Provider

        /// <summary>
        /// error is a resource key, not display text; the icon is placed at the middle left of the
        /// control.
        /// </summary>
        protected void SetControlError(Control control, string error)
        {
            if(control == null)
            {
                throw new ArgumentNullException("control");
            }

            errorProvider.SetError(control, Resources.GetString(error));
            errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
        }

        /// <summary>
        /// Same as the four-argument overload with the icon at the middle left.
        /// </summary>
        protected void SetControlError(Control control, string prefix, string error)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.SetControlError(control, prefix, error, ErrorIconAlignment.MiddleLeft);
        }

        protected void SetControlError(Control control, string prefix, string error, ErrorIconAlignment alignment)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // The message is looked up from prefix and error together.
            errorProvider.SetError(control, Resources.GetString(prefix, error));
            errorProvider.SetIconAlignment(control, alignment);
        }

        protected void ClearControlError(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            // An empty string makes the error provider remove the icon and message.
            errorProvider.SetError(control, string.Empty);
        }
        #endregion

        protected CommandExtender commands;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.ComponentModel.IContainer components;
        protected LocalizationExtender localization;

        
    }
}
