using System;

using System.Reflection;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Holds information about entity fields.
    /// </summary>
    public class EntityFieldInfo
    {
        // Fields.
        Type propertyType;
        bool visible;
        bool allowNulls;
        EntityFieldAttribute field;
        PropertyInfo propertyInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityFieldInfo"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="propertyInfo">The property info.</param>
        public EntityFieldInfo(
            EntityFieldAttribute field, PropertyInfo propertyInfo)
        {
            // Both arguments are checked before anything is stored, so a half-built instance is
            // never returned.
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            if (propertyInfo == null)
            {
                throw new ArgumentNullException("propertyInfo");
            }

            this.field = field;
            this.propertyInfo = propertyInfo;

            // Visible is always true; no code shown changes it.
            this.visible = true;
            this.propertyType = GetPropertyType(propertyInfo);
            this.allowNulls = FieldAllowNulls(this.field, this.propertyInfo);
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        public Type PropertyType
        {
            get { return propertyType; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="EntityFieldInfo"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return visible; }
        }

        /// <summary>
        /// Gets a value indicating whether [allow nulls].
        /// </summary>
        /// <value><c>true</c> if [allow nulls]; otherwise, <c>false</c>.</value>
        public bool AllowNulls
        {
            get { return allowNulls; }
        }

        /// <summary>
        /// Gets the property info.
        /// </summary>
        /// <value>The property info.</value>
        public PropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <value>The field.</value>
        public EntityFieldAttribute Field
        {
            get { return field; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <param name="propertyInfo">The property info.</param>
        private static Type GetPropertyType(PropertyInfo propertyInfo)
        {
            // If this is a generic type assume it's Nullable<T>.
            // In which case obtain the Nullable type.
            if (propertyInfo.PropertyType.IsGenericType)
            {
                // Any generic property type yields its first type argument, so a List<string>
                // property reports string, not only Nullable<T>.
                return propertyInfo.PropertyType.GetGenericArguments()[0];
            }
            else
            {
                return propertyInfo.PropertyType;
            }
        }

        /// <summary>
        /// Determines whether the field allows nulls.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="propertyInfo">The property info.</param>
        private static bool FieldAllowNulls(
            EntityFieldAttribute field, PropertyInfo propertyInfo)
        {
            // An explicit AllowNulls on the attribute always wins, even true on a non-nullable
            // value type.
            if (field.AllowNulls.HasValue)
            {
                return field.AllowNulls.Value;
            }
            else
            {
                // Otherwise only Nullable<T> properties allow nulls; reference types such as
                // string report false.
                return (propertyInfo.PropertyType.IsGenericType &&
                    propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>));
            }
        }
    }
}
