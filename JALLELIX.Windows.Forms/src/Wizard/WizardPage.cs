using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// A page of a <see cref="Wizard"/>.
	/// </summary>
	public class WizardPage : Panel
	{
		/// <summary>
		/// Occurs when the page is left by the Next button. Handlers can change
		/// <see cref="PageEventArgs.Page"/>; the current page keeps the wizard on it.
		/// </summary>
		public event PageEventHandler CloseFromNext;

		/// <summary>
		/// Occurs when the page is shown by the Next button.
		/// </summary>
		public event EventHandler ShowFromNext;

		/// <summary>
		/// Gets or sets whether this page ends the wizard: it shows the Finish button instead of
		/// the Next button.
		/// </summary>
		[DefaultValue(false)]
		public bool IsFinishPage
		{
			get
			{
				return this.isFinishPage;
			}
			set
			{
				this.isFinishPage = value;
			}
		}

		/// <summary>
		/// Raises the <see cref="CloseFromNext"/> event.
		/// </summary>
		protected internal virtual void OnCloseFromNext(PageEventArgs e)
		{
			if (this.CloseFromNext != null)
				this.CloseFromNext(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ShowFromNext"/> event.
		/// </summary>
		protected internal virtual void OnShowFromNext(EventArgs e)
		{
			if (this.ShowFromNext != null)
				this.ShowFromNext(this, e);
		}

		private bool isFinishPage;
	}
}
