using System;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Used for identifying the entity identity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class EntityIdentifierAttribute : Attribute
    {
    }
}
