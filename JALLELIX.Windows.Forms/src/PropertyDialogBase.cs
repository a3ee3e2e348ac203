/*
 * Hands one property-bag object to a set of registered panel objects and collects their edits back
 * into it. It finds the panels' members by name through reflection: SetProperties,
 * UpdateProperties, ValidateProperties and IsDirty. SetProperties stores the bag and passes each
 * bag property whose type fits a panel's SetProperties parameter. Validation runs the panels in
 * registration order. The OK path (while AutoUpdateProperties is true) and the Apply button write
 * each panel's UpdateProperties result back into the bag. Only panels registered before
 * SetProperties receive values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using JALLELIX.Windows.Forms;
using System.ComponentModel;

namespace JALLELIX.Windows.Forms
{
    public class PropertyDialogBase : DialogBase
    {
        /// <summary>
        /// Panels in registration order. Null until the first RegisterContainer, and every loop
        /// below does nothing while it is null. Duplicates are kept, so a panel registered twice is
        /// called twice.
        /// </summary>
        private List<object> propertyContainers;
        /// <summary>
        /// Starts true to match the DefaultValue attribute on AutoUpdateProperties.
        /// </summary>
        private bool autoUpdateProperties = true;
        /// <summary>
        /// Bag from the last successful SetProperties; UpdateProperties writes into this same
        /// object and returns it.
        /// </summary>
        private object propertyBag;

        public PropertyDialogBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No null check here; a null entry fails later, when a loop calls GetType on it.
        /// </summary>
        public void RegisterContainer(object container)
        {
            if (propertyContainers == null)
            {
                propertyContainers = new List<object>();
            }
            propertyContainers.Add(container);
        }

        protected override void OnValidateOk(System.ComponentModel.CancelEventArgs args)
        {
            // Base validation runs first. If it already set Cancel, ValidateProperties still runs
            // the first panel and then stops.
            base.OnValidateOk(args);
            ValidateProperties(args);
        }

        protected override void OnOkClick()
        {
            // Runs before base.OnOkClick, so the bag is already filled when the base class handles
            // OK.
            if (autoUpdateProperties)
            {
                UpdateProperties();
            }
            base.OnOkClick();
        }

        [DefaultValue(true)]
        public bool AutoUpdateProperties
        {
            get { return autoUpdateProperties; }
            set { autoUpdateProperties = value; }
        }

        #region Overridable Methods

        /// <summary>
        /// Called at the end of SetProperties with the new bag, even when no panels are registered.
        /// </summary>
        protected virtual void OnPropertiesSet(object propertyBag)
        {
        }

        /// <summary>
        /// Called at the end of UpdateProperties; the argument is null if SetProperties never
        /// succeeded.
        /// </summary>
        protected virtual void OnPropertiesUpdated(object propertyBag)
        {
        }

        #endregion

        #region SetProperties

        #region static SetContainerProperty

        /// <summary>
        /// Passes view straight to the container's SetProperties with no type matching, unlike the
        /// instance SetProperties.
        /// </summary>
        public static void SetContainerProperty(object container, object view)
        {
            Type containerType = container.GetType();
            MethodInfo methodInfo = containerType.GetMethod("SetProperties");
            if (methodInfo == null)
            {
                throw new InvalidOperationException("SetProperties method not found on " + containerType.FullName);
            }
            methodInfo.Invoke(container, new object[] { view });
        }

        #endregion


        public virtual void SetProperties(object propertyBag)
        {
            // Throwing before the assignment keeps any previously stored bag.
            if (propertyBag == null)
            {
                throw new ArgumentNullException("propertyBag");
            }
            this.propertyBag = propertyBag;

            if (propertyContainers != null)
            {
                // Read once and reused for every panel.
                PropertyInfo[] propertyBagInfos = propertyBag.GetType().GetProperties();

                foreach (object container in propertyContainers)
                {
                    Type containerType = container.GetType();
                    MethodInfo methodInfo = containerType.GetMethod("SetProperties");
                    if (methodInfo == null)
                    {
                        throw new InvalidOperationException("SetProperties method not found on " + containerType.FullName);
                    }
                    ParameterInfo[] parameterInfos = methodInfo.GetParameters();
                    // Every parameter is paired with every bag property, and each matching pair is
                    // one Invoke. Example: a bag with two properties of type Customer and a panel
                    // SetProperties(Customer c) gets two calls.
                    foreach (ParameterInfo parameterInfo in parameterInfos)
                    {
                        foreach (PropertyInfo propertyInfo in propertyBagInfos)
                        {
                            // Three matches are accepted: the exact type; for an interface
                            // parameter, an implemented interface found by its simple name; or a
                            // subclass of the parameter type.
                            if (propertyInfo.PropertyType == parameterInfo.ParameterType)
                            {
                                methodInfo.Invoke(container, new object[] { propertyInfo.GetValue(propertyBag, null) });
                            }else if (parameterInfo.ParameterType.IsInterface && (propertyInfo.PropertyType.GetInterface(parameterInfo.ParameterType.Name) != null))
                            {
                                methodInfo.Invoke(container, new object[] { propertyInfo.GetValue(propertyBag, null) });
                            }
                            else if (propertyInfo.PropertyType.IsSubclassOf(parameterInfo.ParameterType))
                            {
                                methodInfo.Invoke(container, new object[] { propertyInfo.GetValue(propertyBag, null) });
                            }
                        }
                    }
                }
            }

            OnPropertiesSet(propertyBag);
        }

        #endregion

        #region UpdateProperties

        #region static UpdateContainerProperty

        /// <summary>
        /// Returns whatever the panel's parameterless UpdateProperties returns.
        /// </summary>
        public static object UpdateContainerProperty(object container)
        {
            Type containerType = container.GetType();
            MethodInfo methodInfo = containerType.GetMethod("UpdateProperties");

            if (methodInfo == null)
            {
                throw new InvalidOperationException("UpdateProperties method not found on " + containerType.FullName);
            }

            return methodInfo.Invoke(container, null);
        }

        #endregion

        /// <summary>
        /// Each panel's UpdateProperties runs even when no bag was set; the results are then
        /// dropped and null is returned. A result is written only into writable bag properties
        /// whose type is the result's type or a base class of it. A property of an interface type
        /// is left unchanged. While a bag is set, a panel must not return null.
        /// </summary>
        public virtual object UpdateProperties()
        {
            if (propertyContainers != null)
            {
                PropertyInfo[] propertyBagInfos = null;
                if (propertyBag != null)
                {
                    propertyBagInfos = propertyBag.GetType().GetProperties();
                }

                foreach (object container in propertyContainers)
                {
                    object objView = UpdateContainerProperty(container);

                    if (propertyBagInfos != null)
                    {
                        foreach (PropertyInfo propertyBagInfo in propertyBagInfos)
                        {
                            // Each writable property that fits receives the same result. Example:
                            // a property declared as object accepts a result of any class type.
                            if (propertyBagInfo.CanWrite && (objView.GetType() == propertyBagInfo.PropertyType || objView.GetType().IsSubclassOf(propertyBagInfo.PropertyType)))
                            {
                                propertyBagInfo.SetValue(propertyBag, objView, null);
                            }
                        }

                    }
                }
            }

            OnPropertiesUpdated(propertyBag);
            return propertyBag;
        }
        #endregion


        #region static IsContainerDirty
        /// <summary>
        /// Reads the panel's IsDirty by name. The unboxing cast throws InvalidCastException if that
        /// property is not a bool.
        /// </summary>
        public static bool IsContainerDirty(object container)
        {
            Type containerType = container.GetType();
            PropertyInfo isDirtyProperty = containerType.GetProperty("IsDirty");
            if (isDirtyProperty == null)
            {
                throw new InvalidOperationException("IsDirty property not found on " + containerType.FullName);
            }
            return (bool)isDirtyProperty.GetValue(container, null);
        }
        #endregion


        #region static ValidateContainerProperty
        public static void ValidateContainerProperty(object container, CancelEventArgs e)
        {
            Type containerType = container.GetType();
            MethodInfo validateMethod = containerType.GetMethod("ValidateProperties");
            if (validateMethod == null)
            {
                throw new InvalidOperationException("ValidateProperties method not found on " + containerType.FullName);
            }
            validateMethod.Invoke(container, new object[] { e });
        }
        #endregion


        #region ValidateProperties

        public virtual void ValidateProperties(CancelEventArgs e)
        {
            try
            {

                if (propertyContainers != null)
                {

                    // Stops at the first panel that sets Cancel; later panels are not validated.
                    foreach (object container in propertyContainers)
                    {
                        ValidateContainerProperty(container, e);

                        if (e.Cancel)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the panels or the reflection lookups is passed on here and
                // turns into a cancelled validation instead of propagating.
                ExceptionHandler.Handle(this, ex);
                e.Cancel = true;
            }
        }

        #endregion 

        #region SetEditing
        public void SetEditing(bool enabled)
        {
            if (propertyContainers != null)
            {
                foreach (object container in propertyContainers)
                {
                    ((IPropertyContainer<object>)container).SetEditing(enabled);
                }
            }
            // Cancel is left enabled, so the dialog can still be closed while editing is off.
            ButtonOK.Enabled = enabled;
            ButtonApply.Enabled = enabled;
        }
        #endregion
        #region Event Handlers

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            // Uses fresh args, so an Apply does not depend on OK's validation state and does not
            // close the dialog.
            System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
            ValidateProperties(args);

            if (!args.Cancel)
            {
                // Runs whatever AutoUpdateProperties is set to.
                UpdateProperties();
            }
        }

        #endregion

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button ButtonApply;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds Apply on the bottom row to the right of OK and Cancel (x 145, 226, 307), anchors it
        /// bottom-right and wires its Click to ButtonApply_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonApply = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // commands
            // 
            this.commands.SetCommand(this.ButtonOK, null);
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(145, 383);
            this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
            // 
            // commands
            // 
            this.commands.SetCommand(this.ButtonCancel, null);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(226, 383);
            this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
            // 
            // ButtonApply
            // 
            this.ButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.commands.SetCommand(this.ButtonApply, null);
            this.ButtonApply.Location = new System.Drawing.Point(307, 383);
            this.ButtonApply.Name = "ButtonApply";
            this.localization.SetResourceKey(this.ButtonApply, "Button_Apply");
            this.ButtonApply.Size = new System.Drawing.Size(75, 23);
            this.ButtonApply.TabIndex = 2;
            this.ButtonApply.Text = "Apply";
            this.ButtonApply.UseVisualStyleBackColor = true;
            this.ButtonApply.Click += new System.EventHandler(this.ButtonApply_Click);
            // 
            // PropertyDialogBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(394, 418);
            this.Controls.Add(this.ButtonApply);
            this.Name = "PropertyDialogBase";
            this.localization.SetResourceKey(this, null);
            this.Text = "PropertyDialogBase";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonApply, 0);
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
