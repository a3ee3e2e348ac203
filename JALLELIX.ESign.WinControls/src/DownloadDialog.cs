/*
 * Shows download progress in a fixed dialog that worker threads drive through Begin, StepTo,
 * SetTitle and End, each of which re-posts itself to the UI thread through InvokeMethod when
 * called off it. Begin scales the byte count into the ProgressBar's int range, and StepTo divides
 * by the same ratio. End sets forceToEnd before closing, so OnClosed can tell a finished download
 * from one closed any other way and report that through IsAborted.
 */
namespace JALLELIX.ESign.WinControls {
    using JALLELIX.Windows.Forms;
    using System;
    using System.Windows.Forms;

    public partial class DownloadDialog : FormBase {
        public DownloadDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// Read from Resources in OnLoad and appended to the percentage in the window title by
        /// StepTo.
        /// </summary>
        string completedTitle;
        bool forceToEnd = false;
        bool isAborted = false;
        /// <summary>
        /// Bytes per progress-bar unit; StepTo divides by it so that values above int.MaxValue
        /// still fit the bar.
        /// </summary>
        double progressRate = 1.0;

        public void Begin(long length) {
            if (this.InvokeRequired) {
                InvokeMethod(new Action<long>(Begin), length);
                return;
            }

            // Resetting both flags here lets one dialog be run for another download.
            forceToEnd = false;
            isAborted = false;
            btn_Cancel.Enabled = true;

            // 由於進度條(ProgressBar)，影響畫面管理較麻煩，故做了一定的縮小。
            // https://msdn.microsoft.com/zh-tw/library/system.windows.forms.progressbar.value(v=vs.110).aspx
            if (length < int.MaxValue) {
                progressRate = 1.0;
                pgb_Progress.Maximum = (int)length;
            }
            else {
                // For example, a length of 2 × int.MaxValue gives a rate of 2.0, so
                // StepTo(int.MaxValue) shows half.
                progressRate = (length / (float)int.MaxValue);
                pgb_Progress.Maximum = int.MaxValue;
            }
        }

        public void End() {
            if (InvokeRequired) {
                InvokeMethod(new MethodInvoker(End));
                return;
            }

            // Must be set before Close, because OnClosed reads it to decide whether the close was
            // an abort.
            forceToEnd = true;
            btn_Cancel.Enabled = false;

            if (!IsDisposed) {
                Close();
            }
        }

        public void SetTitle(string title) {
            if (InvokeRequired) {
                InvokeMethod(new Action<string>(SetTitle), title);
                return;
            }

            lbl_Title.Text = title;
        }

        public void StepTo(long value) {
            if (InvokeRequired) {
                InvokeMethod(new Action<long>(StepTo), value);
                return;
            }

            pgb_Progress.Value = (int)(value / progressRate);

            // With Minimum 0 and Maximum 200, a Value of 50 gives 25, shown as "25% " followed by
            // completedTitle.
            var percent = (int)Math.Floor((pgb_Progress.Value * 100.0) / (pgb_Progress.Maximum - pgb_Progress.Minimum));
            Text = string.Format("{0}% {1}", percent, completedTitle);
        }

        public bool IsAborted {
            get { return isAborted; }
        }

        protected void InvokeMethod(Delegate method, params object[] args) {
            // A disposed form cannot marshal calls, so late calls from the worker are dropped.
            if (IsDisposed) {
                return;
            }

            try {
                Invoke(method, args);
            }
            catch {
                // 當傳送完成時，在某台小米筆電上會因子執行緒執行時間被中斷，而有 Invoke 出錯。
            }
        }

        protected override void OnLoad(System.EventArgs e) {
            base.OnLoad(e);

            if (Resources != null) {
                completedTitle = Resources.GetString("Title_", "Completed");
                pct_ProgressImage.Image = (System.Drawing.Image)Resources.GetObject("download");
            }
        }

        protected override void OnClosed(System.EventArgs e) {
            base.OnClosed(e);

            // Any close that End did not start, such as the Cancel button, counts as an abort.
            if (!forceToEnd) {
                isAborted = true;
            }
        }
    }
}
