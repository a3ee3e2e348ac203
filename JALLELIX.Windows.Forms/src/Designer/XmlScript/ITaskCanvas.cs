namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
    /// <summary>
    /// Provides the methods that a <see cref="TaskCanvas"/> instance must implement.
    /// </summary>
    public interface ITaskCanvas : IExpandedContainer, ITaskContainer
    {
        /// <summary>
        /// The scope path that task scopes inside this canvas are nested under.
        /// </summary>
        string ParentScopePath{ get;set;}        
    }
}
