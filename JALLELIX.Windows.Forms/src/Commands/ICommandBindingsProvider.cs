namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Defines the method that must be implemented by objects that provide command bindings.
	/// </summary>	
	/// <remarks>
	/// <para><b>ICommandBindingsProvider</b> provides the services required by the various hierarchy providers
	/// to include command hanlders into context.
	/// </para>
	/// </remarks>
	public interface ICommandBindingsProvider
	{
        /// <summary>
		/// Gets the collection of <see cref="CommandBinding"/>.
		/// </summary>		
		CommandBindingCollection CommandBindings{ get;}
	}
}
