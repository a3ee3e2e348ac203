using System;

namespace JALLELIX.Windows.Forms.Wizard
{
	/// <summary>
	/// Provides data for the page events of a <see cref="WizardPage"/>.
	/// </summary>
	public class PageEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageEventArgs"/> class.
		/// </summary>
		/// <param name="page">The page the wizard goes to.</param>
		public PageEventArgs(WizardPage page)
		{
			this.page = page;
		}

		/// <summary>
		/// Gets or sets the page the wizard goes to. Setting it to the current page keeps the
		/// wizard where it is.
		/// </summary>
		public WizardPage Page
		{
			get
			{
				return this.page;
			}
			set
			{
				this.page = value;
			}
		}

		private WizardPage page;
	}
}
