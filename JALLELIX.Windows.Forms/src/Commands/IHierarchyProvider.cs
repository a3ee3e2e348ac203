namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Defines the method that must be implemented by objects that provide hierarchy
	/// of command handlers.
	/// </summary>
	/// <remarks>
	/// <para><b>IHierarchyProvider</b> provides the services required by the <see cref="CommandManager"/> to offer
	/// command routing capabilities.
	/// </para>
	/// </remarks>
	public interface IHierarchyProvider
	{
		/// <summary>
		/// Collects the command bindings.
		/// </summary>
		/// <param name="addBinding">The method to call when a <see cref="CommandBinding"/> has been found.</param>		
		void CollectBindings(AddBindingHandler addBinding);		
	}
}
