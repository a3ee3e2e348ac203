/*
 * Tests Wizard page flow. A CloseFromNext handler holds the first page until a flag allows it. A
 * page removed from Pages is skipped although it stays among the controls. Back returns to the
 * first page.
 */
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Wizard;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class WizardTests
	{
		[Fact]
		public void WizardWalksItsPagesAndStaysWhereCloseFromNextKeepsIt()
		{
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					Wizard wizard = new Wizard();
					wizard.UseCacheForBack = true;
					WizardPage first = new WizardPage();
					WizardPage optional = new WizardPage();
					WizardPage last = new WizardPage();
					last.IsFinishPage = true;
					wizard.Pages.AddRange(new[] { first, optional, last });
					wizard.Controls.AddRange(new Control[] { first, optional, last });
					wizard.Dock = DockStyle.Fill;
					bool valid = false;
					first.CloseFromNext += delegate(object sender, PageEventArgs e)
					{
						// Setting e.Page to the current page keeps the wizard from moving on.
						if (!valid)
							e.Page = first;
					};
					int finishShown = 0;
					last.ShowFromNext += delegate { finishShown++; };
					form.Controls.Add(wizard);
					form.Show();

					Assert.Same(first, wizard.Page);
					wizard.NextButton.PerformClick();
					Assert.Same(first, wizard.Page);

					valid = true;
					// Only Pages is changed, so Next is expected to go straight to the finish
					// page.
					wizard.Pages.Remove(optional);
					wizard.NextButton.PerformClick();
					Assert.Same(last, wizard.Page);
					Assert.Equal(1, finishShown);
					Assert.True(wizard.FinishButton.Visible);
					Assert.False(wizard.NextButton.Visible);
					Assert.True(last.Visible);
					Assert.False(first.Visible);

					wizard.BackButton.PerformClick();
					Assert.Same(first, wizard.Page);
					// Back is expected to be disabled on the first page.
					Assert.False(wizard.BackButton.Enabled);
				}
			});
		}
	}
}
