using System;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Used for providing entity property information.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class EntityFieldAttribute : Attribute
    {
        /// <summary>
        /// Null means not stated; EntityFieldInfo then works out nullability from the property
        /// type.
        /// </summary>
        private bool? allowNulls = null;
        private ColumnType type;
        private string field;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldAttribute"/> class.
        /// </summary>
        public EntityFieldAttribute()
        {
            // Only this constructor sets None explicitly; the others take the type as given or
            // leave the enum default.
            this.type = ColumnType.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldAttribute"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public EntityFieldAttribute(ColumnType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldAttribute"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="type">The type.</param>
        public EntityFieldAttribute(string field, ColumnType type)
        {
            this.field = field;
            this.type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldAttribute"/> class.
        /// </summary>
        /// <param name="allowNulls">if set to <c>true</c> [allow nulls].</param>
        public EntityFieldAttribute(bool allowNulls)
        {
            // Type is not set here and keeps the enum default value.
            this.allowNulls = allowNulls;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldAttribute"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="type">The type.</param>
        /// <param name="allowNulls">if set to <c>true</c> [allow nulls].</param>
        public EntityFieldAttribute(string field, ColumnType type, bool allowNulls)
        {
            this.field = field;
            this.type = type;
            this.allowNulls = allowNulls;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow nulls].
        /// </summary>
        /// <value><c>true</c> if [allow nulls]; otherwise, <c>false</c>.</value>
        public bool? AllowNulls
        {
            get { return allowNulls; }
            set { allowNulls = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public ColumnType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the field.
        /// </summary>
        /// <value>The field.</value>
        public string Field
        {
            get { return field; }
            set { field = value; }
        }
    }
}
