/*
 * Adapts a WinForms ProgressBar or ToolStripProgressBar to IProgressCallback, so a worker thread
 * can report progress while every update runs on the UI thread through Control.Invoke. A run is
 * Begin, then any mix of SetText, Increment and StepTo, with the worker polling IsAborting, and
 * finally End. Begin blocks on initEvent, which opens once the invoker's handle exists and again
 * after each End, so a second Begin waits for the previous End. The bar is driven by reflection on
 * member names, and ranges above int.MaxValue are divided by progressRate to fit its int
 * properties. Each update also raises an event on the UI thread so the owner can react.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace JALLELIX.Evnotia.WinControls
{
    internal class ProgressBarCallbackWrapper : IProgressCallback
    {
        private delegate void IncrementInvoker(long val);
        private delegate void RangeInvoker(long minimum, long maximum);
        private delegate void SetTextInvoker(string text);
        private delegate void StepToInvoker(long val);
        /// <summary>
        /// Acts as a gate for Begin: Start waits on it and resets it, and End sets it again.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by Abort and cleared by Start, so an abort request only affects the run that is in
        /// progress.
        /// </summary>
        private ManualResetEvent abortEvent = new ManualResetEvent(false);
        private Control invokerControl;
        /// <summary>
        /// Held as object and reached only through CallMethod's reflection, so either kind of bar
        /// can be stored here.
        /// </summary>
        private object progressControl;
        /// <summary>
        /// Divisor from caller units to bar units. It is 1.0 unless the maximum passed to Begin
        /// exceeded int.MaxValue.
        /// </summary>
        private double progressRate = 1.0;

        /// <summary>
        /// A ProgressBar is itself a Control, so it also serves as the thread owner for Invoke.
        /// </summary>
        public ProgressBarCallbackWrapper(
            ProgressBar progress)
            : this(progress, progress)
        {
        }

        /// <summary>
        /// A ToolStripProgressBar is not a Control, so the caller supplies a control whose thread
        /// owns it.
        /// </summary>
        public ProgressBarCallbackWrapper(
            Control invoker,
            ToolStripProgressBar progress)
            : this(invoker, (object)progress)
        {
        }

        private ProgressBarCallbackWrapper(
            Control invoker,
            object progress)
        {
            this.invokerControl = invoker;
            this.progressControl = progress;

            // Invoke needs a window handle. Until one exists, the gate opens only from
            // HandleCreated, so Begin blocks until then.
            if (!this.invokerControl.IsHandleCreated)
            {
                this.invokerControl.HandleCreated += (sender, e) => this.initEvent.Set();
            }
            else
            {
                this.initEvent.Set();
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Starting;
        public event EventHandler Ending;
        public event EventHandler StepChanged;

        private void Start()
        {
            // Init the callback wrapper
            this.initEvent.WaitOne();
            // Closing the gate here makes any later Begin wait for this run's End.
            this.initEvent.Reset();
            this.abortEvent.Reset();
        }

        #region IProgressCallback Members

        public void Begin(long minimum, long maximum)
        {
            this.Start();
            this.InvokeMethods(new RangeInvoker(this.DoBegin), minimum, maximum);
        }

        public void Begin()
        {
            this.Start();
            this.InvokeMethods(new MethodInvoker(this.DoBegin));
        }

        public void SetText(string text)
        {
            this.InvokeMethods(new SetTextInvoker(this.DoSetText), text);
        }

        public void Increment(long val)
        {
            this.InvokeMethods(new IncrementInvoker(this.DoIncrement), val);
        }

        public void StepTo(long val)
        {
            this.InvokeMethods(new StepToInvoker(this.DoStepTo), val);
        }

        public bool IsAborting
        {
            // A zero timeout tests the flag without blocking the worker.
            get { return this.abortEvent.WaitOne(0, false); }
        }

        public void End()
        {
            this.InvokeMethods(new MethodInvoker(this.DoEnd));
            // Invoke is synchronous, so Ending handlers have already run before the next Begin is
            // allowed through.
            this.initEvent.Set();
        }

        #endregion IProgressCallback Members

        private void InvokeMethods(Delegate method)
        {
            InvokeMethods(method, null);
        }

        private void InvokeMethods(Delegate method, params object[] args)
        {
            // Updates are silently dropped once the invoker is disposed, including disposal that
            // happens during the Invoke call, so the worker is not interrupted when the UI goes
            // away.
            if (!this.invokerControl.IsDisposed)
            {
                try
                {
                    if (args == null)
                    {
                        this.invokerControl.Invoke(method);
                    }
                    else
                    {
                        this.invokerControl.Invoke(method, args);
                    }
                }
                catch (System.ObjectDisposedException)
                {
                }
            }
        }

        public void Abort()
        {
            this.abortEvent.Set();
        }

        private void DoSetText(string text)
        {
            if (this.TextChanged != null)
            {
                this.TextChanged(this, new TextChangedEventArgs(text));
            }
        }

        private void DoIncrement(long val)
        {
            // The bar's Increment takes an int, so the step is first converted to bar units.
            long scaledVal = (long)(val / progressRate);
            CallMethod("Increment", BindingFlags.InvokeMethod, (int)scaledVal);

            if (this.StepChanged != null)
            {
                this.StepChanged(this, System.EventArgs.Empty);
            }
        }

        private void DoStepTo(long val)
        {
            int scaledVal;

            // The value is clamped before the cast so values beyond the int range pin at
            // int.MaxValue.
            if (val / progressRate > int.MaxValue)
            {
                scaledVal = int.MaxValue;
            }
            else
            {
                scaledVal = (int)(val / progressRate);
            }

            CallMethod("Value", BindingFlags.SetProperty, scaledVal);

            if (this.StepChanged != null)
            {
                this.StepChanged(this, System.EventArgs.Empty);
            }
        }

        private void DoBegin(long minimum, long maximum)
        {
            this.DoBegin();
            this.DoSetRange(minimum, maximum);
        }

        private void DoBegin()
        {
            if (this.Starting != null)
            {
                this.Starting(this, System.EventArgs.Empty);
            }

            // Resetting here keeps a scale from an earlier run from carrying over; DoSetRange runs
            // afterwards and may raise it again.
            this.progressRate = 1.0;
        }

        private void DoSetRange(long minimum, long maximum)
        {
            int scaledMax = 0;

            if (maximum > int.MaxValue)
            {
                // For example, a maximum of 4294967294 gives a rate of 2.0, so the bar's Maximum
                // becomes int.MaxValue and StepTo(1000) sets Value to 500.
                this.progressRate = maximum / (double)int.MaxValue;
                scaledMax = int.MaxValue;
            }
            else
            {
                scaledMax = (int)maximum;
            }

            CallMethod("Minimum", BindingFlags.SetProperty, (int)(minimum / this.progressRate));
            CallMethod("Maximum", BindingFlags.SetProperty, scaledMax);
            // Value is reset to the Minimum as the bar now holds it, so each run starts empty.
            object val = CallMethod("Minimum", BindingFlags.GetProperty, null);
            CallMethod("Value", BindingFlags.SetProperty, val);
        }

        private void DoEnd()
        {
            if (this.Ending != null)
            {
                this.Ending(this, System.EventArgs.Empty);
            }
        }

        private object CallMethod(string methodName, BindingFlags flags, params object[] args)
        {
            System.Type type = this.progressControl.GetType();

            // Call method or get/set property
            flags = BindingFlags.DeclaredOnly
                    | BindingFlags.Instance
                    | BindingFlags.Public
                    | BindingFlags.NonPublic
                    | flags;

            // With DeclaredOnly, only members declared on the bar's runtime type are matched. The
            // result is a method's return value or a property's value, or null for setters.
            return type.InvokeMember(
                methodName, flags,
                null,
                this.progressControl,
                args);
        }
    }
}
