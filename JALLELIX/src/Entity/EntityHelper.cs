using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Provides helper methods for dynamic access for entity objects.
    /// </summary>
    public static class EntityHelper
    {
        // Fields.
        static IEntityManager manager;
        /// <summary>
        /// Entries are added lazily and never removed; the dictionary has no lock, so concurrent
        /// first access to a type can collide on Add.
        /// </summary>
        static Dictionary<Type, EntityInfo> types = new Dictionary<Type, EntityInfo>();

        /// <summary>
        /// Gets the field info.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="property">The property.</param>
        private static EntityFieldInfo GetFieldInfo(object entity, string property)
        {
            // Declare local variables.
            EntityInfo typeInfo = GetTypeInfo(entity.GetType());
            EntityFieldInfo field = null;

            // Try to get the field schema by property name.
            if (typeInfo.Properties.TryGetValue(property, out field))
            {
                return field;
            }
            else
            {
                // Throw error.
                throw new InvalidOperationException("Property " +
                    property + " could not found on " + typeInfo.Type.Name);
            }
        }

        /// <summary>
        /// Sets the property on the specified entity object.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        public static void SetProperty(object entity, string property, object value)
        {
            // Check arguments.
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            // Get the field information.
            EntityFieldInfo fieldInfo = GetFieldInfo(entity, property);

            // Check if value is not assignable to the property type, and try to convert it.
            if (value != null && !fieldInfo.PropertyInfo.PropertyType.IsAssignableFrom(value.GetType()))
            {
                // Conversion targets the declared type, so a string "5" becomes an int for an int
                // property; a converter that cannot convert throws.
                value = TypeDescriptor.GetConverter(
                    fieldInfo.PropertyInfo.PropertyType).ConvertFrom(value);
            }

            // Set property value.
            fieldInfo.PropertyInfo.SetValue(entity, value, null);
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="property">The property.</param>
        public static object GetProperty(object entity, string property)
        {
            // Check arguments.
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            // Return.
            return GetFieldInfo(entity, property).PropertyInfo.GetValue(entity, null);
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="property">The property.</param>
        public static Type GetPropertyType(object entity, string property)
        {
            // Unlike the other public methods, arguments are not checked here, so a null entity
            // fails with a NullReferenceException.
            return GetFieldInfo(entity, property).PropertyType;
        }

        /// <summary>
        /// Gets or sets the entity manager.
        /// </summary>
        /// <value>The manager.</value>
        public static IEntityManager Manager
        {
            get
            {
                // The getter throws rather than returning null, so callers must set the manager
                // first.
                if (manager == null)
                {
                    throw new InvalidOperationException("Entity manager not set.");
                }
                else
                {
                    return manager;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    manager = value;
                }
            }
        }

        /// <summary>
        /// Gets the type info.
        /// </summary>
        /// <param name="type">The type.</param>
        public static EntityInfo GetTypeInfo(Type type)
        {
            EntityInfo typeInfo = null;
            // Building the EntityInfo is cheap because its properties load only on first use.
            if (!types.TryGetValue(type, out typeInfo))
            {
                typeInfo = new EntityInfo(type);
                types.Add(type, typeInfo);
            }
            return typeInfo;
        }

        /// <summary>
        /// Generates the new id.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public static void GenerateNewId(object entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            EntityInfo typeInfo = GetTypeInfo(entity.GetType());
            if (typeInfo.Identifier != null)
            {
                // Assigning a Guid requires the identifier property to accept Guid; otherwise
                // SetValue throws.
                typeInfo.Identifier.PropertyInfo.SetValue(entity, Guid.NewGuid(), null);
            }
        }
    }
}
