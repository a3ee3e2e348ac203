/*
 * These tests exercise Windows Forms pieces inside Ui.Run: a command bar button bound to a
 * command, the CodeEditor's Find and Replace dialogs reached through Edit.Find and Edit.Replace,
 * and a child form sharing its owner's services. Each dialog is handled by a callback that
 * Ui.WhenShown registers before the command that opens it. Message boxes are answered ahead of
 * time with Ui.AnswerMessageBox.
 */
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Windows.Forms.Xml.Schema;
using Xunit;

namespace JALLELIX.Tests.WinForms
{
	[Collection("WinForms")]
	public class CommandTests
	{
		/// <summary>
		/// This form exposes its own Bindings through ICommandBindingsProvider, so the test can add
		/// the Test.Run binding that the command bar item refers to.
		/// </summary>
		class BoundForm : FormBase, ICommandBindingsProvider
		{
			public readonly CommandBindingCollection Bindings = new CommandBindingCollection();

			CommandBindingCollection ICommandBindingsProvider.CommandBindings
			{
				get { return Bindings; }
			}
		}

		[Fact]
		public void CommandBarItemRunsItsBindingAndFollowsQueryState()
		{
			Ui.Run(() =>
			{
				using (BoundForm form = new BoundForm())
				{
					bool canRun = true;
					int runs = 0;
					form.Bindings.Add(new UICommand("Test.Run"),
						delegate(QueryStateEventArgs args) { args.CanExecute = canRun; },
						delegate(ExecuteEventArgs args) { runs++; args.Handled = true; });
					CommandBar bar = new CommandBar();
					form.Controls.Add(bar);
					CommandBarItem.PopulateToolStrip(bar, false, new[] { new CommandBarItem("Test.Run") });
					ToolStripItem button = bar.Items[0];

					// The first step clicks while canRun is true and then turns it off. The second
					// step expects the button to follow the QueryState handler and show as
					// disabled, and runs must end at exactly 1.
					Ui.Steps(form,
						() => { Assert.True(button.Enabled); button.PerformClick(); canRun = false; },
						() => Assert.False(button.Enabled));
					Assert.Equal(1, runs);
				}
			});
		}

		[Fact]
		public void CodeEditorFindsAndReplacesThroughItsDialogs()
		{
			Ui.Run(() =>
			{
				using (FormBase form = new FormBase())
				{
					CodeEditor editor = new CodeEditor();
					editor.Text = "alpha beta alpha";
					form.Controls.Add(editor);
					form.Show();
					form.ActiveControl = editor;
					// Starting at 1 puts the search past the alpha at 0, so Find lands on the one
					// at 11 ("alpha beta " is 11 characters) and selects its 5 letters.
					editor.SelectionStart = 1;

					Ui.WhenShown<FindDialog>(dialog =>
					{
						Ui.Find<TextBox>(dialog, "findWhat").Text = "alpha";
						dialog.AcceptButton.PerformClick();
					});
					Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs(new Command("Edit.Find"), null), editor));
					Assert.Equal(11, editor.SelectionStart);
					Assert.Equal(5, editor.SelectionLength);

					editor.SelectionStart = 0;
					Ui.WhenShown<ReplaceDialog>(dialog =>
					{
						Ui.Find<TextBox>(dialog, "findWhat").Text = "alpha";
						Ui.Find<TextBox>(dialog, "replaceWith").Text = "gamma";
						Ui.Find<CheckBox>(dialog, "replaceAll").Checked = true;
						// Replace All shows a message box, which is answered with OK here, before
						// the click is made.
						Ui.AnswerMessageBox(DialogResult.OK, null);
						dialog.AcceptButton.PerformClick();
					});
					Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs(new Command("Edit.Replace"), null), editor));
					Assert.Equal("gamma beta gamma", editor.Text);

					editor.Select(0, 0);
					Find(editor, "gamma");
					Assert.Equal(0, editor.SelectionStart);
					// Each Find continues from the current selection, so the second call moves
					// from the gamma at 0 to the one at 11.
					Find(editor, "gamma");
					Assert.Equal(11, editor.SelectionStart);

					editor.Text = "aa";
					editor.Select(0, 0);
					string shown = null;
					Ui.WhenShown<ReplaceDialog>(dialog =>
					{
						Ui.Find<TextBox>(dialog, "findWhat").Text = "a";
						Ui.Find<TextBox>(dialog, "replaceWith").Text = "b";
						Ui.Find<CheckBox>(dialog, "replaceAll").Checked = true;
						Ui.AnswerMessageBox(DialogResult.OK, box => shown = Ui.MessageText(box));
						dialog.AcceptButton.PerformClick();
					});
					Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs(new Command("Edit.Replace"), null), editor));
					Assert.Equal("bb", editor.Text);
					// Replacing in "aa" makes two single-letter matches, so the message reports
					// the count 2, worded exactly as the editor writes it.
					Assert.Contains("2 occurences", shown);
				}
			});
		}

		static void Find(CodeEditor editor, string text)
		{
			Ui.WhenShown<FindDialog>(dialog =>
			{
				Ui.Find<TextBox>(dialog, "findWhat").Text = text;
				dialog.AcceptButton.PerformClick();
			});
			Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs(new Command("Edit.Find"), null), editor));
		}

		[Fact]
		public void DisposedChildFormLeavesItsOwnersServices()
		{
			Ui.Run(() =>
			{
				using (FormBase owner = new FormBase())
				{
					XmlSchemaService service = owner.Services.Get<XmlSchemaService>();
					FormBase child = new FormBase();
					// Setting Owner makes the child share its owner's service container. Disposing
					// the child must leave the owner's XmlSchemaService where it was.
					child.Owner = owner;
					Assert.Same(owner.Services, child.Services);
					child.Dispose();
					Assert.Same(service, owner.Services.Get<XmlSchemaService>());
				}
			});
		}
	}
}
