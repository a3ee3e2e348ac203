/*
 * Marks a property with a related Type and a property name, both fixed at construction and exposed
 * read-only; a property can carry at most one.
 */
namespace JALLELIX.Entity {
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public sealed class EntityRelationAttribute : Attribute
    {
        private Type type;
        private string property;

        /// <summary>
        /// Neither argument is checked, so null values are stored and returned as given.
        /// </summary>
        public EntityRelationAttribute(Type type, string property) : base()
        {
            this.type = type;
            this.property = property;
        }

        public Type Type {
            get {
                return this.type;
            }
        }

        public string Property {
            get {
                return this.property;
            }
        }
    }
}
