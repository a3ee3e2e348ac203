/*
 * Lets the user turn a chosen file into either a timestamp or a mobile signature through a
 * Connection, and shows progress while a background thread does the work. Setting FilePath, or
 * loading the form, hashes the file through Service, and OK and Preview are enabled only when a
 * hash exists. Validating OK copies the user's choice into fields and starts a worker that opens
 * the connection, requests the result, writes it next to the source and refreshes the credit
 * state. The worker reports back to the UI thread through InvokeMethod, and FinishPerforming
 * closes the dialog with OK only when a result was received.
 */
namespace JALLELIX.Evnotia.WinControls
{
	using System;
	using System.Windows.Forms;
	using System.IO;
	using System.ComponentModel;
	using System.Threading;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using JALLELIX.Windows.Forms;

	// internal
	internal class OperationDialog : JALLELIX.Windows.Forms.DialogBase
	{
		#region Member Variables

		private IContainer components;
		private Label lbl_Text;
		private InfiniteProgress progressBar;
		private RadioButton rdb_Timestamp;
		private RadioButton rdb_Signature;
		private Label lbl_MobileNumber;
		private MaskedTextBox txt_MobileNumber;
		private Label lbl_ThumbPrint;
		private Label txt_ThumbPrint;
		/// <summary>
		/// Holds the worker for the current request. StartPerforming replaces it, but first checks
		/// whether an earlier one is still alive.
		/// </summary>
		private Thread thread;
		/// <summary>
		/// operation, fileHash and mobileNumber are written on the UI thread before the worker
		/// starts, and PerformSelection only reads them.
		/// </summary>
		private OperationType operation;
		/// <summary>
		/// Stays null while no hash is available. A null hash keeps OK and Preview disabled.
		/// </summary>
		private byte[] fileHash;
		private string mobileNumber;
		private string filePath;
		/// <summary>
		/// Written by the worker only after a result is received. Otherwise it keeps its earlier
		/// value.
		/// </summary>
		private CreditState creditState;
		/// <summary>
		/// The target path for the result, built in StartPerforming from filePath plus ".tms" or
		/// ".sig".
		/// </summary>
		private string encryptedFilePath;
		private Panel pnl_Progress;
		private PictureBox ptb_Logo;
		private PictureBox ptb_RunningMan;
		private Label label1;
		private Button btn_Preview;

		#endregion

		#region Constructors

		/// <summary>
		/// Each image is read from the shared resources when they exist. Because of the as cast, a
		/// missing key or an object that is not an Image leaves that image null.
		/// </summary>
		public OperationDialog()
		{
			this.InitializeComponent();

			if (FormBase.Resources != null)
			{
				this.progressBar.NormalImage = FormBase.Resources.GetObject("normal") as Image;
				this.progressBar.PointImage = FormBase.Resources.GetObject("point") as Image;
				this.ptb_RunningMan.Image = FormBase.Resources.GetObject("runningman") as Image;
				this.ptb_Logo.Image = FormBase.Resources.GetObject("logo") as Image;
			}

			// Prefills the last number used for a successful signature, if one was stored.
			string mobileNumber = Application.UserAppDataRegistry.GetValue("phone") as string;

			if (!String.IsNullOrEmpty(mobileNumber))
			{
				this.txt_MobileNumber.Text = mobileNumber;
			}
		}

		#endregion

		#region Eventhandler

		/// <summary>
		/// The mobile number and thumbprint controls are usable only while the signature option is
		/// checked. The designer starts them disabled because the timestamp option starts checked.
		/// </summary>
		private void Signature_CheckedChanged(object sender, EventArgs e)
		{
			this.lbl_MobileNumber.Enabled = this.rdb_Signature.Checked;
			this.lbl_ThumbPrint.Enabled = this.rdb_Signature.Checked;
			this.txt_MobileNumber.Enabled = this.rdb_Signature.Checked;
			this.txt_ThumbPrint.Enabled = this.rdb_Signature.Checked;

			if (this.rdb_Signature.Checked)
			{
				this.txt_MobileNumber.Focus();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setting the path rehashes the file through OnFilePathChanged, which may throw or close
		/// the form.
		/// </summary>
		public string FilePath
		{
			get
			{
				return this.filePath;
			}
			set
			{
				this.filePath = value;
				this.OnFilePathChanged();
			}
		}

		/// <summary>
		/// Before the handle exists, the reset is deferred to OnLoad, which calls
		/// ResetFileProperties itself.
		/// </summary>
		protected virtual void OnFilePathChanged()
		{
			if (this.IsHandleCreated)
			{
				this.ResetFileProperties();
			}
		}

		/// <summary>
		/// Read-only. It holds the state fetched after the last successful operation, or the
		/// default value if none has succeeded yet.
		/// </summary>
		public CreditState CreditState
		{
			get
			{
				return this.creditState;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The handle exists by this point, so a path set before the form was shown is hashed here.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.ResetFileProperties();
		}

		/// <summary>
		/// Base validation runs first. If it cancels, the mobile number check still runs, but the
		/// worker is not started.
		/// </summary>
		protected override void OnValidateOk(System.ComponentModel.CancelEventArgs args)
		{
			base.OnValidateOk(args);

			// MaskCompleted is true only when every required position of the mask is filled.
			if (this.rdb_Signature.Checked && !this.txt_MobileNumber.MaskCompleted)
			{
				MessageWindow.ShowLocalized(this, "Error_", "MobileNumberNotSpecified", 
					"MobileNumberNotSpecified_Title", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);

				this.txt_MobileNumber.Focus();
				args.Cancel = true;
			}

			if (!args.Cancel)
			{
				// Cancel stays true even when validation passes, so the dialog remains open while
				// the worker runs; FinishPerforming closes it with OK only on success.
				args.Cancel = true;
				this.StartPerforming();
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Called from the worker through InvokeMethod as soon as RequestSign returns a request.
		/// </summary>
		private void SetThumbprint(string value)
		{
			if (!String.IsNullOrEmpty(value))
			{
				// The thumbprint is shown in upper case. Null or empty values are shown as given.
				value = value.ToUpper();
			}

			this.txt_ThumbPrint.Text = value;
		}

		/// <summary>
		/// Switches between the input state and the working state. While progress is visible, OK
		/// and Preview are disabled, so no second request can start from the buttons.
		/// </summary>
		private void ShowProgress(bool visible)
		{
			this.ButtonOK.Enabled = !visible;
			this.btn_Preview.Enabled = !visible;

			this.pnl_Progress.Visible = visible;
			this.progressBar.AutoProgress = visible;
		}

		/// <summary>
		/// Worker threads must marshal UI calls through Invoke. The form may be closed while the
		/// worker is still running, so a disposed form is skipped and an ObjectDisposedException
		/// raised mid-call is ignored.
		/// </summary>
		private void InvokeMethod(Delegate method, params object[] args)
		{
			if (!this.IsDisposed)
			{
				try
				{
					// A null args array, as produced by passing an explicit null, calls Invoke
					// without parameters.
					if (args == null)
					{
						base.Invoke(method);
					}
					else
					{
						base.Invoke(method, args);
					}
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread. OnValidateOk calls it first, and a retry after a denied signature
		/// calls it again.
		/// </summary>
		private void StartPerforming()
		{
			// Operation and phone number are copied into fields before the thread starts, so the
			// worker never reads controls directly.
			this.operation = this.rdb_Timestamp.Checked ? 
				OperationType.Timestamp : 
				OperationType.MobileSignature;

			// For a timestamp, mobileNumber keeps any earlier value, but only the signature branch
			// reads it.
			if (this.rdb_Signature.Checked)
			{
				this.mobileNumber = this.txt_MobileNumber.Text;
			}

			// The result is saved next to the source, e.g. "report.pdf" becomes "report.pdf.tms"
			// or "report.pdf.sig".
			if (this.operation == OperationType.Timestamp)
			{
				this.encryptedFilePath = this.filePath + ".tms";
			}
			else
			{
				this.encryptedFilePath = this.filePath + ".sig";
			}

			bool start = true;

			if (File.Exists(this.encryptedFilePath))
			{
				// For example, a Timestamp operation gives the key
				// "Confirm_TimestampAlreadyExists" and the title key
				// "Confirm_TimestampAlreadyExists_Title".
				string caption = String.Format(CultureInfo.CurrentCulture, 
					"Confirm_{0}AlreadyExists", this.operation);

				string captionTitle = caption + "_Title";

				start = MessageWindow.ShowLocalized(this, "", caption, captionTitle, 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question) == DialogResult.Yes;
			}

			// If the user declines to overwrite, no worker starts and the dialog stays open with
			// its input enabled.
			if (start)
			{
				// A previous worker gets up to one second to end on its own before it is aborted.
				if (this.thread != null && this.thread.IsAlive)
				{
					this.thread.Join(1000);
					this.thread.Abort();
				}

				// A background thread does not keep the process alive when the application exits.
				this.thread = new Thread(this.PerformSelection);
				this.thread.IsBackground = true;

				this.thread.Start();
			}
		}

		/// <summary>
		/// With false, the dialog stays open and its input is enabled again, so the user can change
		/// the choice or cancel.
		/// </summary>
		private void FinishPerforming(bool closeDialog)
		{
			if (!this.IsDisposed)
			{
				this.ShowProgress(false);

				if (closeDialog) 
				{ 
					if (this.rdb_Signature.Checked)
					{
						// The phone number is persisted only after a successful signature. The
						// constructor reads it back under the same "phone" key.
						Application.UserAppDataRegistry.SetValue("phone", this.txt_MobileNumber.Text);
					}

					this.DialogResult = DialogResult.OK; 
					this.Close(); 
				}
			}
		}

		/// <summary>
		/// Runs on the background thread. The finally block always hands the outcome back to the UI
		/// thread, so progress is hidden whether the call succeeded, failed or was aborted.
		/// </summary>
		private void PerformSelection()
		{
			// finishSuccessfully becomes true only once a result is received. retry is set only
			// when the user accepts a retry after a denied signature.
			bool finishSuccessfully = false;
			bool retry = false;

			try
			{
				using (Connection connection = new Connection(this))
				{
					// If Open returns false, nothing is requested and the finally block reports
					// failure.
					if (connection.Open())
					{
						this.InvokeMethod(new Action<bool>(this.ShowProgress), true);

						// receive data
						byte[] result = null;

						if (this.operation == OperationType.Timestamp)
						{
							// Ratify receives the hash and the file name of the ".tms" target, not
							// the name of the source.
							result = connection.Ratify(this.fileHash, Path.GetFileName(this.encryptedFilePath));
						}
						else if (this.operation == OperationType.MobileSignature)
						{
							string thumbprint;

							// A returned Guid is what GetSignature polls with. A null Guid leaves
							// result null, so the dialog stays open.
							Guid? guid = connection.RequestSign(Path.GetFileName(this.filePath), 
								Path.GetFileName(this.encryptedFilePath), 
								this.fileHash, 
								this.mobileNumber, 
								out thumbprint);

							if (guid.HasValue)
							{
								this.InvokeMethod(new Action<string>(this.SetThumbprint), thumbprint);

								// The first poll comes after 5 seconds. After that, GetSignature
								// is retried every 3 seconds for as long as it reports Invalid.
								// Any other status ends the loop.
								Thread.Sleep(5000);

								// retrieve the signature
								SignatureStatus status;

								do 
								{
									status = connection.GetSignature(guid.Value, out result);

									if (status == SignatureStatus.Invalid)
									{
										Thread.Sleep(3000);
									}
								} 
								while (status == SignatureStatus.Invalid);

								// Denied offers a retry and Unknown reports an error. In both
								// cases, whether the run counts as a success depends on what the
								// last GetSignature call put in result.
								if (status == SignatureStatus.Denied)
								{
									DialogResult dr = MessageWindow.ShowLocalized(this, 
										"Information_", "SignatureRetryResult", "SignatureRetryResult_Title", 
										MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

									if (dr == DialogResult.Yes)
									{
										// A retry re-enters StartPerforming on the UI thread
										// because it reads controls and may show a confirmation.
										// It is posted once this worker has finished.
										retry = true;
									}
								}
								else if (status == SignatureStatus.Unknown)
								{
									MessageWindow.ShowLocalized(this, "Error_", 
										"Unknown", 
										"Unknown_Title", 
										MessageBoxButtons.OK, 
										MessageBoxIcon.Stop);
								}
							}
						}

						if (result != null)
						{
							finishSuccessfully = true;

							// Both the written result and the source file are handed to the
							// service cache. Credit state is refreshed only after a result was
							// received.
							File.WriteAllBytes(this.encryptedFilePath, result);

							this.Service.CacheFile(this, this.encryptedFilePath);
							this.Service.CacheFile(this, this.filePath);

							this.creditState = connection.GetCreditState();
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception exc)
			{
				// Any other exception is logged and not shown. The finally block still resets the
				// UI.
				Service.LogError(exc);
			}
			finally
			{
				this.InvokeMethod(new Action<bool>(this.FinishPerforming), finishSuccessfully);

				// BeginInvoke only queues the call, so this thread does not wait for it. If
				// queuing throws InvalidOperationException, the retry is dropped.
				if (retry && !this.IsDisposed)
				{
					try
					{
						base.BeginInvoke(new MethodInvoker(this.StartPerforming));
					}
					catch (InvalidOperationException)
					{
					}
				}
			}
		}

		/// <summary>
		/// OK and Preview stay disabled unless a hash was computed. A missing file throws, and a
		/// file that is not free closes the dialog.
		/// </summary>
		private void ResetFileProperties()
		{
			this.fileHash = null;

			this.ButtonOK.Enabled = false;
			this.btn_Preview.Enabled = false;

			// A null or empty path leaves no hash, so both buttons stay disabled.
			if (!String.IsNullOrEmpty(this.filePath))
			{
				if (!File.Exists(this.filePath))
				{
					throw new FileNotFoundException(this.filePath);
				}

				// When the file is not free, Close is called and no hash is set, so the buttons
				// stay disabled.
				if (this.Service.IsFileFree(this, this.filePath))
				{
					this.fileHash = this.Service.CalculateHash(this, this.filePath);
				}
				else
				{
					this.Close();
				}
			}

			this.ButtonOK.Enabled = (this.fileHash != null);
			this.btn_Preview.Enabled = (this.fileHash != null);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the designer container. A worker still running afterwards sees IsDisposed in
		/// InvokeMethod and FinishPerforming and skips its UI updates.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		/// <summary>
		/// Resolved from ServiceContainer on every access, including the accesses made from the
		/// worker thread.
		/// </summary>
		public Service Service
		{
			get
			{
				return ServiceContainer.Get<Service>();
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// In the designer layout, the timestamp option starts checked, the mobile number and
		/// thumbprint controls start disabled, and the progress panel stays hidden until
		/// ShowProgress shows it.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbl_Text = new System.Windows.Forms.Label();
			this.rdb_Timestamp = new System.Windows.Forms.RadioButton();
			this.rdb_Signature = new System.Windows.Forms.RadioButton();
			this.lbl_MobileNumber = new System.Windows.Forms.Label();
			this.txt_MobileNumber = new System.Windows.Forms.MaskedTextBox();
			this.lbl_ThumbPrint = new System.Windows.Forms.Label();
			this.txt_ThumbPrint = new System.Windows.Forms.Label();
			this.pnl_Progress = new System.Windows.Forms.Panel();
			this.progressBar = new JALLELIX.Evnotia.WinControls.InfiniteProgress();
			this.ptb_Logo = new System.Windows.Forms.PictureBox();
			this.ptb_RunningMan = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_Preview = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
			this.pnl_Progress.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ptb_Logo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ptb_RunningMan)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.commands.SetCommand(this.ButtonOK, null);
			this.ButtonOK.Location = new System.Drawing.Point(309, 403);
			this.localization.SetResourceKey(this.ButtonOK, "Button_OK");
			this.ButtonOK.Size = new System.Drawing.Size(75, 25);
			// 
			// ButtonCancel
			// 
			this.commands.SetCommand(this.ButtonCancel, null);
			this.ButtonCancel.Location = new System.Drawing.Point(390, 403);
			this.localization.SetResourceKey(this.ButtonCancel, "Button_Cancel");
			this.ButtonCancel.Size = new System.Drawing.Size(75, 25);
			// 
			// lbl_Text
			// 
			this.lbl_Text.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.lbl_Text.Location = new System.Drawing.Point(16, 2);
			this.lbl_Text.Name = "lbl_Text";
			this.localization.SetResourceKey(this.lbl_Text, "Label_PleaseWait");
			this.lbl_Text.Size = new System.Drawing.Size(424, 25);
			this.lbl_Text.TabIndex = 1;
			this.lbl_Text.Text = "Please wait...";
			this.lbl_Text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// rdb_Timestamp
			// 
			this.rdb_Timestamp.Checked = true;
			this.commands.SetCommand(this.rdb_Timestamp, null);
			this.rdb_Timestamp.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.rdb_Timestamp.Location = new System.Drawing.Point(164, 166);
			this.rdb_Timestamp.Name = "rdb_Timestamp";
			this.localization.SetResourceKey(this.rdb_Timestamp, "Label_CreateTimestamp");
			this.rdb_Timestamp.Size = new System.Drawing.Size(288, 26);
			this.rdb_Timestamp.TabIndex = 4;
			this.rdb_Timestamp.TabStop = true;
			this.rdb_Timestamp.Text = "Create time stamp";
			this.rdb_Timestamp.UseVisualStyleBackColor = true;
			// 
			// rdb_Signature
			// 
			this.commands.SetCommand(this.rdb_Signature, null);
			this.rdb_Signature.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.rdb_Signature.Location = new System.Drawing.Point(164, 198);
			this.rdb_Signature.Name = "rdb_Signature";
			this.localization.SetResourceKey(this.rdb_Signature, "Label_CreateMobileSignature");
			this.rdb_Signature.Size = new System.Drawing.Size(288, 26);
			this.rdb_Signature.TabIndex = 5;
			this.rdb_Signature.Text = "Create mobil signature";
			this.rdb_Signature.UseVisualStyleBackColor = true;
			this.rdb_Signature.CheckedChanged += new System.EventHandler(this.Signature_CheckedChanged);
			// 
			// lbl_MobileNumber
			// 
			this.lbl_MobileNumber.Enabled = false;
			this.lbl_MobileNumber.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.lbl_MobileNumber.Location = new System.Drawing.Point(187, 231);
			this.lbl_MobileNumber.Name = "lbl_MobileNumber";
			this.localization.SetResourceKey(this.lbl_MobileNumber, "Label_MobileNumber");
			this.lbl_MobileNumber.Size = new System.Drawing.Size(100, 25);
			this.lbl_MobileNumber.TabIndex = 7;
			this.lbl_MobileNumber.Text = "Mobile number";
			this.lbl_MobileNumber.UseCompatibleTextRendering = true;
			// 
			// txt_MobileNumber
			// 
			this.txt_MobileNumber.Enabled = false;
			this.txt_MobileNumber.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.txt_MobileNumber.HidePromptOnLeave = true;
			this.txt_MobileNumber.Location = new System.Drawing.Point(305, 230);
			this.txt_MobileNumber.Mask = "\\00000000000";
			this.txt_MobileNumber.Name = "txt_MobileNumber";
			this.txt_MobileNumber.Size = new System.Drawing.Size(159, 22);
			this.txt_MobileNumber.TabIndex = 9;
			// 
			// lbl_ThumbPrint
			// 
			this.lbl_ThumbPrint.Enabled = false;
			this.lbl_ThumbPrint.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.lbl_ThumbPrint.Location = new System.Drawing.Point(187, 256);
			this.lbl_ThumbPrint.Name = "lbl_ThumbPrint";
			this.localization.SetResourceKey(this.lbl_ThumbPrint, "Label_ThumbPrint");
			this.lbl_ThumbPrint.Size = new System.Drawing.Size(100, 25);
			this.lbl_ThumbPrint.TabIndex = 10;
			this.lbl_ThumbPrint.Text = "Thumb print";
			this.lbl_ThumbPrint.UseCompatibleTextRendering = true;
			// 
			// txt_ThumbPrint
			// 
			this.txt_ThumbPrint.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txt_ThumbPrint.Enabled = false;
			this.txt_ThumbPrint.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.txt_ThumbPrint.Location = new System.Drawing.Point(164, 281);
			this.txt_ThumbPrint.Name = "txt_ThumbPrint";
			this.localization.SetResourceKey(this.txt_ThumbPrint, null);
			this.txt_ThumbPrint.Size = new System.Drawing.Size(300, 40);
			this.txt_ThumbPrint.TabIndex = 11;
			// 
			// pnl_Progress
			// 
			this.pnl_Progress.Controls.Add(this.lbl_Text);
			this.pnl_Progress.Controls.Add(this.progressBar);
			this.pnl_Progress.Location = new System.Drawing.Point(12, 327);
			this.pnl_Progress.Name = "pnl_Progress";
			this.pnl_Progress.Size = new System.Drawing.Size(452, 54);
			this.pnl_Progress.TabIndex = 12;
			this.pnl_Progress.Visible = false;
			// 
			// progressBar
			// 
			this.progressBar.AutoProgressSpeed = ((short)(150));
			this.progressBar.Location = new System.Drawing.Point(0, 30);
			this.progressBar.Name = "progressBar";
			this.progressBar.Position = 0;
			this.progressBar.ProgressType = JALLELIX.Evnotia.WinControls.InfiniteProgress.OSProgressTypeConstants.osGRAPHICTYPE;
			this.progressBar.ShowBorder = false;
			this.progressBar.Size = new System.Drawing.Size(453, 16);
			this.progressBar.TabIndex = 2;
			// 
			// ptb_Logo
			// 
			this.ptb_Logo.Location = new System.Drawing.Point(114, 12);
			this.ptb_Logo.Name = "ptb_Logo";
			this.ptb_Logo.Size = new System.Drawing.Size(235, 98);
			this.ptb_Logo.TabIndex = 15;
			this.ptb_Logo.TabStop = false;
			// 
			// ptb_RunningMan
			// 
			this.ptb_RunningMan.Location = new System.Drawing.Point(10, 116);
			this.ptb_RunningMan.Name = "ptb_RunningMan";
			this.ptb_RunningMan.Size = new System.Drawing.Size(136, 205);
			this.ptb_RunningMan.TabIndex = 14;
			this.ptb_RunningMan.TabStop = false;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.label1.Location = new System.Drawing.Point(160, 129);
			this.label1.Name = "label1";
			this.localization.SetResourceKey(this.label1, "Label_SelectOperation");
			this.label1.Size = new System.Drawing.Size(305, 34);
			this.label1.TabIndex = 16;
			this.label1.Text = "Please select an operation";
			// 
			// btn_Preview
			// 
			this.commands.SetCommand(this.btn_Preview, null);
			this.btn_Preview.Location = new System.Drawing.Point(12, 403);
			this.btn_Preview.Name = "btn_Preview";
			this.localization.SetResourceKey(this.btn_Preview, "Button_Preview");
			this.btn_Preview.Size = new System.Drawing.Size(75, 23);
			this.btn_Preview.TabIndex = 17;
			this.btn_Preview.Text = "Preview";
			this.btn_Preview.UseVisualStyleBackColor = true;
			this.btn_Preview.Click += new System.EventHandler(this.btn_Preview_Click);
			// 
			// OperationDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(477, 440);
			this.Controls.Add(this.btn_Preview);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ptb_Logo);
			this.Controls.Add(this.ptb_RunningMan);
			this.Controls.Add(this.pnl_Progress);
			this.Controls.Add(this.txt_ThumbPrint);
			this.Controls.Add(this.lbl_ThumbPrint);
			this.Controls.Add(this.txt_MobileNumber);
			this.Controls.Add(this.lbl_MobileNumber);
			this.Controls.Add(this.rdb_Signature);
			this.Controls.Add(this.rdb_Timestamp);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.IconResourceKey = "evnotia";
			this.Name = "OperationDialog";
			this.localization.SetResourceKey(this, "DialogCaption_Operation");
			this.Text = "ProgressDialog";
			this.Controls.SetChildIndex(this.ButtonOK, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			this.Controls.SetChildIndex(this.rdb_Timestamp, 0);
			this.Controls.SetChildIndex(this.rdb_Signature, 0);
			this.Controls.SetChildIndex(this.lbl_MobileNumber, 0);
			this.Controls.SetChildIndex(this.txt_MobileNumber, 0);
			this.Controls.SetChildIndex(this.lbl_ThumbPrint, 0);
			this.Controls.SetChildIndex(this.txt_ThumbPrint, 0);
			this.Controls.SetChildIndex(this.pnl_Progress, 0);
			this.Controls.SetChildIndex(this.ptb_RunningMan, 0);
			this.Controls.SetChildIndex(this.ptb_Logo, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.btn_Preview, 0);
			((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
			this.pnl_Progress.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ptb_Logo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ptb_RunningMan)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Preview is enabled only while a hash exists, so filePath named an existing file that was
		/// free when it was hashed.
		/// </summary>
		private void btn_Preview_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the file with its associated program. For this error code the user may
				// instead view it in the text viewer. Other failures are ignored.
				Process.Start(this.filePath);
			}
			catch (Win32Exception exc)
			{
				if (exc.ErrorCode == -2147467259)
				{
					DialogResult dr = MessageWindow.ShowLocalized(this,
						"Information_", "NoAssociatedProgramForFile",
						"NoAssociatedProgramForFile_Title",
						MessageBoxButtons.YesNo, MessageBoxIcon.Information);

					if (dr == DialogResult.Yes)
					{
						// The using block disposes the viewer after ShowDialog returns.
						using (TextViewerDialog viewer = new TextViewerDialog())
						{
							viewer.Filename = this.filePath;
							viewer.ShowDialog(this);
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
