namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Represents the method of the handler for when a command is queried for its state.
	/// </summary>
	/// <param name="args">The <see cref="QueryStateEventArgs"/> event data.</param>
    /// <seealso cref="QueryStateEventArgs"/>
    public delegate void QueryStateEventHandler(QueryStateEventArgs args);    

    /// <summary>
    /// Represents the method of the handler for when a command is executed.
    /// </summary>
    /// <param name="args">The <see cref="ExecuteEventArgs"/> event data.</param>
    /// <seealso cref="ExecuteEventArgs"/>
    public delegate void ExecuteEventHandler(ExecuteEventArgs args);

    /// <summary>
    /// Represents the method of the handler for when items are requested.
    /// </summary>
    /// <param name="args">The <see cref="PopulateItemsEventArgs"/> event data.</param>
    /// <seealso cref="PopulateItemsEventArgs"/>    
    public delegate void PopulateItemsEventHandler(PopulateItemsEventArgs args);

	/// <summary>
	/// Represents the method that is implemented by the <see cref="IHierarchyProvider"/>
	/// to process a command binding found during hierarchy collection. 
	/// </summary>
	/// <param name="binding">The <see cref="CommandBinding"/> found during hierarchy collection.</param>
	/// <param name="last">if <c>true</c> indicates that the hierarchy collection is finished. Typically this condition
	/// occurs when a <see cref="IHierarchyProvider"/> accepts a request for link anchor search.</param>
    public delegate void AddBindingHandler(CommandBinding binding, bool last);
}
