using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms
{
	/// <summary>
	/// This user control provides all of the capabilities of the <see cref="BoundTreeViewBase&lt;T&gt;" />
	/// plus a mechanism to store and execute commands.  The commands which are available are dependent
	/// upon the currently selected instance.  If the selected instance implements the ICommandBindingsProvider
	/// interface which exposes a CommandBindingCollection object the commands in that collection are bound
	/// to the control.  Also, if when Nodes are loaded each node implements ICommandBarItemProvider which
	/// exposes a CommandBarItemCollection object the command bar items in that collection are added when the
	/// node is selected.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class BoundTreeViewWithCommands<T> : BoundTreeViewBase<T> where T : ICommandBindingsProvider, ICommandBarItemProvider
	{
		private CommandBindingCollection defaultBindings = new CommandBindingCollection();
		private CommandBarItemCollection defaultCommandBarItems = new CommandBarItemCollection();
		private CommandBindingCollection selectionBindings;

		protected BoundTreeViewWithCommands()
		{
		}

		protected override IEnumerable<CommandBarItem> GetCommands(T selection)
		{
			// The bindings added for the previous selection are removed first, so bindings from
			// earlier selections do not pile up across selection changes.
			if (selectionBindings != null)
			{
				CommandBindings.RemoveRange(selectionBindings);
			}

			CommandBindings.AddRange(defaultBindings);

			// Kept in a field so the next call can remove exactly this set, even after the
			// selected item's own collection has changed.
			selectionBindings = Selection.CommandBindings;
			if (selectionBindings != null)
			{
				CommandBindings.AddRange(selectionBindings);
			}

			// A new collection is built on each call. Default items are merged first, then the
			// selection's items are merged into the same result.
			CommandBarItemCollection commandBarItems = new CommandBarItemCollection();

			CommandBarItem.MergeCommandBarItems(defaultCommandBarItems, commandBarItems);

			CommandBarItemCollection selectionCommandBarItems = Selection.CommandBarItems;
			if (selectionCommandBarItems != null)
			{
				CommandBarItem.MergeCommandBarItems(selectionCommandBarItems, commandBarItems);
			}

			return commandBarItems;
		}

		public CommandBindingCollection DefaultBindings
		{
			get { return defaultBindings; }
		}

		public CommandBarItemCollection DefaultCommandBarItems
		{
			get { return defaultCommandBarItems; }
		}
	}
}
