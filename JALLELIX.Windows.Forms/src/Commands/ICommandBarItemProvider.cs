namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Defines the method that must be implemented by objects that provide band items.
	/// </summary>
	/// <remarks>
	/// <para><b>ICommandBarItemProvider</b> provides the services required by the <see cref="JALLELIX.Windows.Forms.IClientService"/> to
	/// show command bars with the client tools.
	/// </para>
	/// </remarks>
	public interface ICommandBarItemProvider
	{
		/// <summary>
		/// Gets the collection of <see cref="CommandBarItem"/>.
		/// </summary>		
		CommandBarItemCollection CommandBarItems{ get;}
	}
}
