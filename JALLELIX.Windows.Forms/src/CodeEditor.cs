/*
 * A RichTextBox set up for code: monospaced font, tabs accepted, no word wrap and no URL
 * detection. It exposes Edit.Find and Edit.Replace bindings, which Ctrl+F and Ctrl+H reach through
 * the command manager. Both commands open a dialog and search forward from the current selection.
 * Replacing works by selecting each match and overwriting the selected text. While the editor has
 * focus, the form's accept button is removed so Enter stays in the editor.
 */
namespace JALLELIX.Windows.Forms {
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using JALLELIX.Windows.Forms.Commands;

	public class CodeEditor : RichTextBox, ICommandBindingsProvider {
		IButtonControl originalAcceptButton;
		CommandBindingCollection commandBindings = new CommandBindingCollection();

		public CodeEditor() :
			base() {
			this.Font = new Font(FontFamily.GenericMonospace, 10f);
			this.AcceptsTab = true;
			this.AutoWordSelection = false;
			this.DetectUrls = false;
			this.WordWrap = false;
			this.InitializeCommands();
		}

		void InitializeCommands() {
			commandBindings.Add(
				new JALLELIX.Windows.Forms.Commands.Command("Edit.Find"),
				delegate(ExecuteEventArgs args) {
					using (FindDialog dlg = new FindDialog()) {
						if (dlg.ShowDialog(this) == DialogResult.OK) {
							RichTextBoxFinds options = RichTextBoxFinds.None;
							if (dlg.MatchCase) {
								options |= RichTextBoxFinds.MatchCase;
							}
							// Searches forward from the end of the selection only, so text before
							// it is not found by this call.
							this.Find(dlg.SearchText, this.SelectionStart + this.SelectionLength, options);
						}
					}
					args.Handled = true;
				}
			);

			commandBindings.Add(
				new JALLELIX.Windows.Forms.Commands.Command("Edit.Replace"),
				delegate(ExecuteEventArgs args) {
					using (ReplaceDialog dlg = new ReplaceDialog()) {
						if (dlg.ShowDialog(this) == DialogResult.OK) {
							RichTextBoxFinds options = RichTextBoxFinds.None;
							if (dlg.MatchCase) {
								options |= RichTextBoxFinds.MatchCase;
							}
							int count = this.FindAndReplace(dlg.SearchText, dlg.ReplaceWith, dlg.ReplaceAll, options);
							MessageBox.Show(this, String.Format("{0} occurences of specified text have been replaced.", count), dlg.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
					args.Handled = true;
				}
			);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font {
			get {
				return base.Font;
			}
			set {
				base.Font = value;
			}
		}

		public void GotoLine(int line, int column) {
			int index = this.GetFirstCharIndexFromLine(line - 1);

			this.SelectionStart = index + column - 1;
			this.SelectionLength = 0;
			this.Focus();
		}

		/// <summary>
		/// Finds the text and selects it. Mono's RichTextBox.Find returns the index of the match
		/// but leaves the selection where it was, so the match is selected here.
		/// </summary>
		public new int Find(string str, int start, RichTextBoxFinds options) {
			int index = base.Find(str, start, options);
			if (index >= 0) {
				this.Select(index, str.Length);
			}
			return index;
		}

		public int FindAndReplace(string text, string replaceText, bool replaceAll, RichTextBoxFinds options) {
			int count = 0;

			do {
				// The first search starts at the caret, so text before it is never replaced. The
				// loop stops once the control is disposing, when Find returns -1 (below any
				// start), or when the search leaves nothing selected.
				if (this.Disposing ||
					this.Find(text, this.SelectionStart, options) < this.SelectionStart ||
					this.SelectionLength <= 0) {
					break;
				}

				count++;
				int start = this.SelectionStart;
				this.SelectedText = replaceText;
				// Moves the caret to just past the inserted text, so a match that starts right
				// after a replacement is still found. With replaceText "ab" at index 10, the next
				// search starts at 12.
				this.SelectionStart = start + replaceText.Length;
			}
			while (replaceAll);

			// Without replaceAll the loop body runs once, so the count is 0 or 1.
			return count;
		}

		#region Focus

		protected override void OnEnter(EventArgs e) {
			base.OnEnter(e);

			Form form = this.FindForm();
			if (form != null) {
				// The form's accept button is saved and removed so Enter inserts a new line
				// instead of clicking that button.
				originalAcceptButton = form.AcceptButton;
				form.AcceptButton = null;
			}
		}

		protected override void OnLeave(EventArgs e) {
			base.OnLeave(e);

			Form form = this.FindForm();
			// Restores the saved button. If the form had no accept button on entry, it keeps
			// whatever it has now.
			if (form != null && originalAcceptButton != null) {
				form.AcceptButton = originalAcceptButton;
			}
		}
		#endregion

		#region ICommandBindingsProvider

		protected override void OnKeyUp(KeyEventArgs e) {
			// Ctrl+F and Ctrl+H are handled on key up and marked handled, so the base handler does
			// not see them.
			if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control) {
				CommandManager.ExecuteCommand(this, new ExecuteEventArgs(new Command("Edit.Find"), null));
				e.Handled = true;
				return;
			}

			if (e.KeyCode == Keys.H && e.Modifiers == Keys.Control) {
				CommandManager.ExecuteCommand(this, new ExecuteEventArgs(new Command("Edit.Replace"), null));
				e.Handled = true;
				return;
			}

			base.OnKeyUp(e);
		}


		CommandBindingCollection ICommandBindingsProvider.CommandBindings {
			get {
				return commandBindings;
			}
		}

		#endregion


	}
}
