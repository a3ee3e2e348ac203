/*
 * Shows a small topmost tool window with the remaining credit count and its expiry date, then
 * fades the window out and closes it. Assigning State refreshes the labels through OnStateChanged.
 * OnLoad builds the link text and starts a background thread running AgentLoop. That loop lowers
 * the shared opacity field and pushes each change to the UI thread through SetOpacity.
 */
namespace JALLELIX.Evnotia.WinControls
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using JALLELIX.Windows.Forms;

	public class CreditNotifierDialog : FormBase
	{
		private CreditState state;
		/// <summary>
		/// Opacity on a 0–100 scale, shared by the agent thread and SetOpacity; it is divided by
		/// 100 when applied to the form.
		/// </summary>
		private double opacity = 100;
		private Thread agentThread;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbl_Credits;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel lkl_LoadCredits;
		private System.Windows.Forms.Label lbl_ExpiresEnd;
		private System.Windows.Forms.HelpProvider helpProvider;

		public CreditNotifierDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public CreditState State
		{
			get { return this.state; }
			set 
			{ 
				this.state = value; 
				OnStateChanged();
			}
		}

		protected virtual void OnStateChanged()
		{
			// A null state leaves every label as it was.
			if (this.state != null)
			{
				this.lbl_Credits.Text = this.state.Count.ToString();

				// The expiry line is shown only when credits remain and a date is set.
				this.lbl_ExpiresEnd.Visible = (this.state.Count > 0) && this.state.ExpiredAt.HasValue;
				if (this.state.ExpiredAt.HasValue)
				{
					// A date before today counts as expired and is shown in red, while today
					// itself still counts as valid; both branches put the date as dd.MM.yyyy into
					// {0}.
					if (this.state.ExpiredAt.Value < DateTime.Today)
					{
						this.lbl_ExpiresEnd.ForeColor = Color.Red;
						this.lbl_ExpiresEnd.Text = String.Format(Resources.GetString("Label_CreditExpired"), this.state.ExpiredAt.Value.ToString("dd.MM.yyyy"));
					}
					else
					{
						this.lbl_ExpiresEnd.ForeColor = Color.Black;
						this.lbl_ExpiresEnd.Text = String.Format(Resources.GetString("Label_CreditExpiresEnd"), this.state.ExpiredAt.Value.ToString("dd.MM.yyyy"));
					}
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			string ll = Resources.GetString("Label_CreditLoadingLink");

			string text = String.Format(Resources.GetString("Label_CreditLoadingText"), ll);
			
			this.lkl_LoadCredits.Text = text;
			// The clickable area covers only the link word inside the composed sentence, located
			// with IndexOf.
			this.lkl_LoadCredits.LinkArea = new LinkArea(text.IndexOf(ll), ll.Length);


			this.agentThread = new Thread(new ThreadStart(AgentLoop));
			this.agentThread.IsBackground = true;
			this.agentThread.Start();
		}

		private void AgentLoop()
		{
			// The window stays fully opaque for two seconds before the fade starts.
			Thread.Sleep(2 * 1000);

			// Starting from 100, the fade takes 25 steps of 4, one every 100 ms, so the window
			// reaches 0 in about 2.5 s unless hovering resets it.
			while (this.opacity > 0)
			{
				if (IsMouseIn())
				{
					this.opacity = 100;
					SetOpacity();
					// While the mouse stays over the window, the check repeats every two seconds
					// at full opacity.
					Thread.Sleep(2000);
				}
				else
				{
					this.opacity -= 4;
					SetOpacity();
					Thread.Sleep(100);
				}	
			}

			try
			{
				// The form must be closed on the UI thread.
				Invoke(new MethodInvoker(Close));
			}
			catch (InvalidOperationException)
			{
				// The form has already been closed.
			}
		}

		private void SetOpacity()
		{
			if (!IsDisposed && this.Opacity != this.opacity)
			{
				// On the agent thread the method re-invokes itself on the UI thread, which then
				// applies the value.
				if (InvokeRequired)
				{
					try
					{
						Invoke(new MethodInvoker(SetOpacity));
					}
					catch (InvalidOperationException)
					{
						// The form has already been closed.
					}
				}
				else
				{
					this.Opacity = this.opacity / 100;
					Application.DoEvents();
				}
			}
		}

		private bool IsMouseIn()
		{
			Point p = Control.MousePosition;

			// Strict comparisons make a cursor exactly on the window edge count as outside; Left,
			// Right, Top and Bottom are screen coordinates of the whole window.
			return (p.X > this.Left) && (p.X < this.Right) && (p.Y > this.Top) && (p.Y < this.Bottom);
		}

		private void lkl_LoadCredits_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Opens the credit portal's logon page with the system's default handler.
			Process.Start("http://www.credit-portal.example/Logon.aspx");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbl_Credits = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lkl_LoadCredits = new System.Windows.Forms.LinkLabel();
            this.lbl_ExpiresEnd = new System.Windows.Forms.Label();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_Credits
            // 
            this.lbl_Credits.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbl_Credits.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.lbl_Credits.Location = new System.Drawing.Point(58, 34);
            this.lbl_Credits.Name = "lbl_Credits";
            this.localization.SetResourceKey(this.lbl_Credits, null);
            this.lbl_Credits.Size = new System.Drawing.Size(72, 72);
            this.lbl_Credits.TabIndex = 0;
            this.lbl_Credits.Text = "0";
            this.lbl_Credits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(32, 11);
            this.label2.Name = "label2";
            this.localization.SetResourceKey(this.label2, "Label_RemainingCredits");
            this.label2.Size = new System.Drawing.Size(125, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "KALAN KONTÖR";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lkl_LoadCredits
            // 
            this.lkl_LoadCredits.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lkl_LoadCredits.LinkArea = new System.Windows.Forms.LinkArea(21, 10);
            this.lkl_LoadCredits.Location = new System.Drawing.Point(0, 167);
            this.lkl_LoadCredits.Name = "lkl_LoadCredits";
            this.localization.SetResourceKey(this.lkl_LoadCredits, "Label_CreditLoadingLink");
            this.lkl_LoadCredits.Size = new System.Drawing.Size(190, 23);
            this.lkl_LoadCredits.TabIndex = 2;
            this.lkl_LoadCredits.TabStop = true;
            this.lkl_LoadCredits.Text = "Kontör yüklemek için tıklayınız";
            this.lkl_LoadCredits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lkl_LoadCredits.UseCompatibleTextRendering = true;
            this.lkl_LoadCredits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkl_LoadCredits_LinkClicked);
            // 
            // lbl_ExpiresEnd
            // 
            this.lbl_ExpiresEnd.Location = new System.Drawing.Point(18, 118);
            this.lbl_ExpiresEnd.Name = "lbl_ExpiresEnd";
            this.localization.SetResourceKey(this.lbl_ExpiresEnd, null);
            this.lbl_ExpiresEnd.Size = new System.Drawing.Size(156, 49);
            this.lbl_ExpiresEnd.TabIndex = 3;
            this.lbl_ExpiresEnd.Text = "Kontörlerinizi {0} tarihine kadar kullanabilirsiniz";
            this.lbl_ExpiresEnd.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = "Help-tr.chm";
            // 
            // CreditNotifierDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(190, 190);
            this.Controls.Add(this.lbl_ExpiresEnd);
            this.Controls.Add(this.lkl_LoadCredits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbl_Credits);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.helpProvider.SetHelpKeyword(this, "Kontör");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.KeywordIndex);
            this.Name = "CreditNotifierDialog";
            this.localization.SetResourceKey(this, "CreditNotifierDialog_Caption");
            this.helpProvider.SetShowHelp(this, true);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Evnotia - Kalan Kontör Sayısı";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
