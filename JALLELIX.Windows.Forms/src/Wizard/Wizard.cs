using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// Shows its <see cref="Pages"/> one at a time, above a row of Back, Next, Finish and Cancel
	/// buttons. Next raises <see cref="WizardPage.CloseFromNext"/> on the current page and
	/// <see cref="WizardPage.ShowFromNext"/> on the page it goes to.
	/// </summary>
	public class Wizard : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Wizard"/> class.
		/// </summary>
		public Wizard()
		{
			this.pages = new System.Collections.Generic.List<WizardPage>();
			this.history = new System.Collections.Generic.Stack<WizardPage>();

			this.btnBack = new Button();
			this.btnNext = new Button();
			this.btnFinish = new Button();
			this.btnCancel = new Button();
			this.pnlButtons = new Panel();

			this.btnBack.Location = new Point(246, 13);
			this.btnBack.Text = "< &Back";
			this.btnBack.Click += new EventHandler(this.Back_Click);
			this.btnNext.Location = new Point(327, 13);
			this.btnNext.Text = "&Next >";
			this.btnNext.Click += new EventHandler(this.Next_Click);
			this.btnFinish.Location = new Point(246, 13);
			this.btnFinish.Text = "&Finish";
			this.btnFinish.Visible = false;
			this.btnCancel.Location = new Point(408, 13);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;

			// The Finish button comes first, so it lies above the Back button it may cover.
			this.pnlButtons.Controls.Add(this.btnFinish);
			this.pnlButtons.Controls.Add(this.btnBack);
			this.pnlButtons.Controls.Add(this.btnNext);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Dock = DockStyle.Bottom;
			this.pnlButtons.Height = 48;
			this.pnlButtons.Paint += new PaintEventHandler(this.Buttons_Paint);
			this.Controls.Add(this.pnlButtons);
		}

		/// <summary>
		/// Occurs when help is requested, before it is shown, so that <see cref="HelpPage"/> can
		/// be set.
		/// </summary>
		public event EventHandler HelpPageRequested;

		/// <summary>
		/// Gets the pages, in the order Next walks them.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public System.Collections.Generic.List<WizardPage> Pages
		{
			get
			{
				return this.pages;
			}
		}

		/// <summary>
		/// Gets the page shown now.
		/// </summary>
		[Browsable(false)]
		public WizardPage Page
		{
			get
			{
				return this.page;
			}
		}

		/// <summary>
		/// Gets or sets whether Back returns to the pages in the order they were shown, instead
		/// of the page before the current one in <see cref="Pages"/>.
		/// </summary>
		[DefaultValue(false)]
		public bool UseCacheForBack
		{
			get
			{
				return this.useCacheForBack;
			}
			set
			{
				this.useCacheForBack = value;
			}
		}

		/// <summary>
		/// Gets or sets the help page for the current page.
		/// </summary>
		public string HelpPage
		{
			get
			{
				return this.helpPage;
			}
			set
			{
				this.helpPage = value;
			}
		}

		/// <summary>
		/// Gets the Back button.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button BackButton
		{
			get
			{
				return this.btnBack;
			}
		}

		/// <summary>
		/// Gets the Next button.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button NextButton
		{
			get
			{
				return this.btnNext;
			}
		}

		/// <summary>
		/// Gets the Finish button.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button FinishButton
		{
			get
			{
				return this.btnFinish;
			}
		}

		/// <summary>
		/// Gets the Cancel button.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button CancelButton
		{
			get
			{
				return this.btnCancel;
			}
		}

		/// <summary>
		/// Goes to the next page, unless a <see cref="WizardPage.CloseFromNext"/> handler keeps
		/// the current one.
		/// </summary>
		public void Next()
		{
			if (this.page == null)
				return;
			int index = this.pages.IndexOf(this.page);
			WizardPage next = (index >= 0 && index + 1 < this.pages.Count) ? this.pages[index + 1] : null;
			PageEventArgs e = new PageEventArgs(next);
			this.page.OnCloseFromNext(e);
			if (e.Page == next)
			{
				// A handler may have added or taken out pages: the next one is read from the
				// pages as they are now.
				index = this.pages.IndexOf(this.page);
				e.Page = (index >= 0 && index + 1 < this.pages.Count) ? this.pages[index + 1] : null;
			}
			if (e.Page == null || e.Page == this.page)
				return;
			this.history.Push(this.page);
			ShowPage(e.Page);
			e.Page.OnShowFromNext(EventArgs.Empty);
		}

		/// <summary>
		/// Goes back to the page before.
		/// </summary>
		public void Back()
		{
			if (this.page == null)
				return;
			WizardPage previous = null;
			if (this.useCacheForBack)
			{
				// Pages taken out of the wizard since they were shown are skipped.
				while (this.history.Count > 0 && previous == null)
				{
					previous = this.history.Pop();
					if (!this.pages.Contains(previous))
						previous = null;
				}
			}
			else
			{
				int index = this.pages.IndexOf(this.page);
				if (index > 0)
					previous = this.pages[index - 1];
			}
			if (previous != null)
				ShowPage(previous);
		}

		/// <summary>
		/// Shows the first page.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (this.page == null && this.pages.Count > 0)
				ShowPage(this.pages[0]);
		}

		/// <summary>
		/// Raises <see cref="HelpPageRequested"/> before the help is shown.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (this.HelpPageRequested != null)
				this.HelpPageRequested(this, EventArgs.Empty);
			base.OnHelpRequested(hevent);
		}

		private void ShowPage(WizardPage value)
		{
			if (value.Parent != this)
				this.Controls.Add(value);
			this.page = value;
			foreach (Control control in this.Controls)
			{
				if (control is WizardPage)
					control.Visible = (control == value);
			}
			// A page docked to fill must come first, so the button row keeps its place.
			value.BringToFront();

			int index = this.pages.IndexOf(value);
			this.btnBack.Enabled = this.useCacheForBack ? this.history.Count > 0 : index > 0;
			this.btnNext.Enabled = true;
			this.btnNext.Visible = !value.IsFinishPage;
			this.btnFinish.Visible = value.IsFinishPage;
		}

		private void Next_Click(object sender, EventArgs e)
		{
			Next();
		}

		private void Back_Click(object sender, EventArgs e)
		{
			Back();
		}

		private void Buttons_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, 0, 0, this.pnlButtons.Width, 2, Border3DStyle.Etched, Border3DSide.Top);
		}

		private System.Collections.Generic.List<WizardPage> pages;
		private System.Collections.Generic.Stack<WizardPage> history;
		private WizardPage page;
		private bool useCacheForBack;
		private string helpPage;
		private Panel pnlButtons;
		private Button btnBack;
		private Button btnNext;
		private Button btnFinish;
		private Button btnCancel;
	}
}
