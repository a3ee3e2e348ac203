namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Marks a command whose items are populated at run time through
	/// <see cref="CommandBinding.PopulateItems"/>.
	/// </summary>
	public interface IDynamicCommand
	{
	}
}
