/*
 * Lists the service's transfer handlers in a drop-down and writes the chosen one back as the
 * default. Initialize fills a handler list and the combo box in the same order, so a combo index
 * is also a handler index, then selects the current default and records that index. HasChanged
 * compares against the record, ValidateSettings refuses an empty choice, and UpdateSettings stores
 * the handler at the selected index once validation has passed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// Settings page that chooses the default transfer handler among those the esign/fileTransfers
    /// section names.
    /// </summary>
    public class TransferSettings : UserControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_DefaultTransfer;
        private System.Windows.Forms.ComboBox cmb_DefaultTransfer;
        /// <summary>
        /// Kept parallel to the combo items: item i names handlers[i].
        /// </summary>
        private List<IFileTransferHandler> handlers = new List<IFileTransferHandler>();
        /// <summary>
        /// Stays -1 until Initialize runs; an unloaded combo also reports -1, so HasChanged is
        /// false.
        /// </summary>
        private int initializedValue = -1;

        public TransferSettings()
        {
            InitializeComponent();
        }

        public override string HelpPage
        {
            get { return "HowToDoTransferSettings.html"; }
        }

        /// <summary>
        /// True when at least one transfer handler could be created.
        /// </summary>
        public bool HasTransfer
        {
            get
            {
                // Returns on the first element, so only whether the sequence is empty is checked.
                foreach (IFileTransferHandler handler in Service.TransferHandlers)
                {
                    return true;
                }
                return false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Initialize();
        }

        private void Initialize()
        {
            if (Resources != null)
            {
                handlers.Clear();
                cmb_DefaultTransfer.Items.Clear();
                foreach (IFileTransferHandler handler in Service.TransferHandlers)
                {
                    handlers.Add(handler);
                    cmb_DefaultTransfer.Items.Add(handler.ToString());
                }

                // IndexOf gives -1 when the default is not among the handlers, leaving nothing
                // selected so validation fails until the user picks one.
                cmb_DefaultTransfer.SelectedIndex = handlers.IndexOf(Service.DefaultTransferHandler);
                // Snapshot of the loaded choice; HasChanged compares against it.
                initializedValue = cmb_DefaultTransfer.SelectedIndex;
            }
        }

        public bool HasChanged
        {
            // Loaded at 0 and switched to 2 gives true; switching back to 0 gives false again.
            get { return initializedValue != cmb_DefaultTransfer.SelectedIndex; }
        }

        public bool ValidateSettings()
        {
            bool result = true;
            if (cmb_DefaultTransfer.SelectedIndex == -1)
            {
                MessageWindow.ShowLocalized(this, "Error_", "DefaultTransferNotSet", "DefaultTransferNotSet_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmb_DefaultTransfer.Focus();
                result = false;
            }
            return result;
        }

        public void UpdateSettings()
        {
            // A SelectedIndex of -1 would make the indexer throw, so ValidateSettings must succeed
            // first.
            Service.DefaultTransferHandler = handlers[cmb_DefaultTransfer.SelectedIndex];
        }

        /// <summary>
        /// The service reads the default handler on every send, so no restart is needed.
        /// </summary>
        public bool NeedsRestart
        {
            get { return false; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lbl_DefaultTransfer = new System.Windows.Forms.Label();
            this.cmb_DefaultTransfer = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_DefaultTransfer
            // 
            this.lbl_DefaultTransfer.Location = new System.Drawing.Point(18, 24);
            this.lbl_DefaultTransfer.Name = "lbl_DefaultTransfer";
            this.localization.SetResourceKey(this.lbl_DefaultTransfer, "Label_DefaultTransfer");
            this.lbl_DefaultTransfer.Size = new System.Drawing.Size(120, 23);
            this.lbl_DefaultTransfer.TabIndex = 0;
            this.lbl_DefaultTransfer.Text = "Default transfer:";
            // 
            // cmb_DefaultTransfer
            // 
            this.cmb_DefaultTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmb_DefaultTransfer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_DefaultTransfer.Location = new System.Drawing.Point(144, 21);
            this.cmb_DefaultTransfer.Name = "cmb_DefaultTransfer";
            this.cmb_DefaultTransfer.Size = new System.Drawing.Size(264, 21);
            this.cmb_DefaultTransfer.TabIndex = 1;
            // 
            // TransferSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmb_DefaultTransfer);
            this.Controls.Add(this.lbl_DefaultTransfer);
            this.Name = "TransferSettings";
            this.Size = new System.Drawing.Size(428, 315);
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
