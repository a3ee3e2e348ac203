namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides a way of describing whether or not an item or collection of items at a 
	/// node in the resource tree should be taken from a child or merged with its parent.
	/// </summary>	
	public enum MergeAction
	{
		/// <summary>
		/// Add a <see cref="CommandBarItem"/> to the end of this item's list, or append a
		/// string to an existing string.
		/// </summary>
		Append,
		/// <summary>
		/// Place this item at the very start of the nesting level.
		/// </summary>
		Insert,
		/// <summary>
		/// Only merge a <see cref="CommandBarItem"/> inside this one if another <see cref="CommandBarItem"/> with
		/// the same Command is present in the file you are merging.
		/// </summary>
		MatchOnly,
		/// <summary>
		/// Prevent this item and its children from being merged into the parent.
		/// </summary>
		Remove,
		/// <summary>
		/// Replace silently the <see cref="CommandBarItem"/> with the one in the resource to merge, if both items have the same 
		/// command name.
		/// </summary>
		Replace
	}
}
