namespace JALLELIX.Entity
{
    /// <summary>IEntityFieldEditor interface.</summary>
    public interface IEntityFieldEditor
    {
        /// <summary>Gets and sets Entity property.</summary>
        object Entity
        {
            // The editor binds to one named property of an entity object.
            get;
            set;
        }
        /// <summary>Gets and sets Property property.</summary>
        string Property
        {
            get;
            set;
        }
    }
}
