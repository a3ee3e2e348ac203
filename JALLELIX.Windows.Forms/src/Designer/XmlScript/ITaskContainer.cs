using System.Collections.Generic;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	/// <summary>
	/// Provides the methods that an containe rmust implement to provide access to a <see cref="TaskTreeNode"/>
	/// implementation.
	/// </summary>
	public interface ITaskContainer
	{
		/// <summary>
		/// Gets the list of <see cref="TaskTreeNode"/> associated with the elements of the container.
		/// </summary>
		/// <param name="parent">The parent <see cref="TaskTreeNode"/> of the found tree nodes.</param>
		/// <returns>The collection of found tree nodes.</returns>
        IEnumerable<TaskTreeNode> GetTreeNodes(TaskTreeNode parent);
	}
}
