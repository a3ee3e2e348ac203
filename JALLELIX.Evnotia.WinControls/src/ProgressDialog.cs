/*
 * Shows a fixed dialog with an image, a status label, a progress bar and a Cancel button, driven
 * by a worker through the IProgressCallback that StartProgress returns. The wrapper's events
 * arrive on the UI thread. Starting enables Cancel, TextChanged sets the label, StepChanged writes
 * the percentage into the caption, and Ending closes the dialog with OK. Any close, including
 * Cancel, raises the wrapper's abort flag, and a worker polling IsAborting can stop on it.
 */
namespace JALLELIX.Evnotia.WinControls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Web.Services.Description;
    using System.Windows.Forms;
    using JALLELIX.Windows.Forms;

    /// <summary>
    /// Provides a form that shows progress information, and can be used to cancel an operation.
    /// </summary>
    public class ProgressDialog : FormBase
    {
        /// <summary>
        /// Filled in OnLoad only when Resources is available; if it stays null, the caption shows
        /// just the percentage.
        /// </summary>
        private string completedTitle;
        private ProgressBarCallbackWrapper progressCallback;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar pgb_Progress;
        private System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.Label lbl_Title;
        private System.Windows.Forms.PictureBox pct_ProgressImage;
        /// <summary>
        /// Cleared once the dialog starts closing, so a later Ending does not try to close it
        /// again.
        /// </summary>
        private bool requiresClose = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressDialog"/> class.
        /// </summary>
        public ProgressDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets a <see cref="IProgressCallback"/> that can be used to report progress to the dialog.
        /// </summary>
        /// <returns>The <see cref="IProgressCallback"/> for reporting progress.</returns>
        public IProgressCallback StartProgress()
        {
            // The wrapper is created once, so repeated calls return the same callback and never
            // attach the handlers twice.
            if (this.progressCallback == null)
            {
                this.progressCallback = new ProgressBarCallbackWrapper(this.pgb_Progress);

                // Attach to progress callback events
                this.progressCallback.Starting += new EventHandler(this.Callback_Starting);
                this.progressCallback.Ending += new EventHandler(this.Callback_Ending);
                this.progressCallback.TextChanged += new EventHandler<TextChangedEventArgs>(this.Callback_TextChanged);
                this.progressCallback.StepChanged += new EventHandler(this.Callback_StepChanged);
            }

            return this.progressCallback;
        }

        /// <summary>
        /// Stops reporting progress.
        /// </summary>
        public void StopProgress()
        {
            if (this.progressCallback != null)
            {
                // This only sets a flag; the worker must poll IsAborting to actually stop.
                this.progressCallback.Abort();
            }
        }

        private void Callback_Starting(Object sender, EventArgs e)
        {
            this.btn_Cancel.Enabled = true;
        }

        private void Callback_Ending(Object sender, EventArgs e)
        {
            if (this.requiresClose)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void Callback_StepChanged(Object sender, EventArgs e)
        {
            // For example, Value 37 with Minimum 0 and Maximum 200 gives 3700 / 200 = 18.5, which
            // floors to 18, producing a caption such as "18% Completed".
            int percentCompleted = (int)Math.Floor((this.pgb_Progress.Value * 100.0) / (this.pgb_Progress.Maximum - this.pgb_Progress.Minimum));

            this.Text = string.Format("{0}% {1}", percentCompleted, this.completedTitle);
        }

        private void Callback_TextChanged(Object sender, TextChangedEventArgs e)
        {
            this.lbl_Title.Text = e.Text;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Resources != null)
            {
                this.completedTitle = Resources.GetString("Title_", "Completed");
                this.pct_ProgressImage.Image = (Image)Resources.GetObject("download");
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // This is cleared before aborting, so the worker's End after a user close does not set
            // OK or call Close again.
            this.requiresClose = false;

            // Need to let the progress window know that something wants to abort the operation
            this.StopProgress();

            base.OnClosing(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region W_FramesForNDC

        #region "InitializeComponent"

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.pgb_Progress = new System.Windows.Forms.ProgressBar();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.lbl_Title = new System.Windows.Forms.Label();
            this.pct_ProgressImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pct_ProgressImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pgb_Progress
            // 
            this.pgb_Progress.Location = new System.Drawing.Point(12, 100);
            this.pgb_Progress.Name = "pgb_Progress";
            this.pgb_Progress.Size = new System.Drawing.Size(270, 16);
            this.pgb_Progress.TabIndex = 0;
            // 
            // btn_Cancel
            // 
            this.commands.SetCommand(this.btn_Cancel, null);
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(288, 100);
            this.btn_Cancel.Name = "btn_Cancel";
            this.localization.SetResourceKey(this.btn_Cancel, "Button_Cancel");
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 1;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // lbl_Title
            // 
            this.lbl_Title.Location = new System.Drawing.Point(12, 63);
            this.lbl_Title.Name = "lbl_Title";
            this.localization.SetResourceKey(this.lbl_Title, null);
            this.lbl_Title.Size = new System.Drawing.Size(272, 34);
            this.lbl_Title.TabIndex = 2;
            // 
            // pct_ProgressImage
            // 
            this.pct_ProgressImage.Location = new System.Drawing.Point(12, 0);
            this.pct_ProgressImage.Name = "pct_ProgressImage";
            this.pct_ProgressImage.Size = new System.Drawing.Size(272, 60);
            this.pct_ProgressImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pct_ProgressImage.TabIndex = 3;
            this.pct_ProgressImage.TabStop = false;
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(375, 137);
            this.Controls.Add(this.lbl_Title);
            this.Controls.Add(this.pct_ProgressImage);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.pgb_Progress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.localization.SetResourceKey(this, null);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pct_ProgressImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion "InitializeComponent"

        #endregion W_FramesForNDC
    }
}
