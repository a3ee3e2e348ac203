namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// Marks a box that shows its content expanded, so it can be placed in place inside a task list.
	/// </summary>
	public interface IExpandedContainer
	{
	}
}
