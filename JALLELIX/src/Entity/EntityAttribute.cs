using System;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Used for providing entity class information.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EntityAttribute : Attribute
    {
        private string table;
        /// <summary>
        /// Defaults to true, so the constructors that take no flag leave automatic generation on.
        /// </summary>
        private bool autoGenerate = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttribute"/> class.
        /// </summary>
        public EntityAttribute()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttribute"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        public EntityAttribute(string table)
        {
            // Table remains null when the parameterless constructor is used.
            this.table = table;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttribute"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="autoGenerate">if set to <c>true</c> [auto generate].</param>
        public EntityAttribute(string table, bool autoGenerate)
        {
            this.table = table;
            this.autoGenerate = autoGenerate;
        }

        /// <summary>
        /// Gets the table.
        /// </summary>
        /// <value>The table.</value>
        public string Table
        {
            get { return table; }
        }

        /// <summary>
        /// Gets a value indicating whether [auto generate].
        /// </summary>
        /// <value><c>true</c> if [auto generate]; otherwise, <c>false</c>.</value>
        public bool AutoGenerate
        {
            get { return autoGenerate; }
        }
    }
}
