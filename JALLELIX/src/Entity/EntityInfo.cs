using System;
using System.Collections.Generic;
using System.Reflection;

namespace JALLELIX.Entity
{
    /// <summary>
    /// Holds information about entity classes.
    /// </summary>
    public class EntityInfo
    {
        // Fields.
        Type type;
        /// <summary>
        /// Remains null when no field property carries EntityIdentifierAttribute.
        /// </summary>
        EntityFieldInfo identifier;
        Dictionary<string, EntityFieldInfo> properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityInfo"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public EntityInfo(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            this.type = type;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public Type Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public EntityFieldInfo Identifier
        {
            get
            {
                // Load properties if needed.
                if (this.properties == null)
                {
                    // Properties are loaded on first access of either Identifier or Properties,
                    // and only once.
                    LoadProperties();                    
                }

                // Return.
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public IDictionary<string, EntityFieldInfo> Properties
        {
            get
            {
                // Load properties if needed.
                if (this.properties == null)
                {
                    LoadProperties();
                }

                // Return.
                return this.properties;
            }
        }

        /// <summary>
        /// Loads the properties.
        /// </summary>
        private void LoadProperties()
        {
            // Load property infos.
            this.properties = new Dictionary<string, EntityFieldInfo>();
            // Only public properties are returned, both instance and static.
            PropertyInfo[] propertyInfos = this.type.GetProperties();

            // Sort properties.
            Array.Sort(propertyInfos, (x, y) => { return x.Name.CompareTo(y.Name); });

            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // Load custom attributes.
                object[] attrs = propertyInfo.GetCustomAttributes(typeof(EntityFieldAttribute), true);
                if (attrs != null && attrs.Length > 0)
                {
                    // Get the first field attribute.
                    EntityFieldAttribute field = attrs[0] as EntityFieldAttribute;
                    if (field != null)
                    {
                        // Add field schema.
                        EntityFieldInfo fieldInfo = new EntityFieldInfo(field, propertyInfo);
                        // A name appearing twice, for example through a hiding property, makes Add
                        // throw.
                        this.properties.Add(propertyInfo.Name, fieldInfo);

                        // Load identifier.
                        attrs = propertyInfo.GetCustomAttributes(typeof(EntityIdentifierAttribute), true);
                        // The identifier mark counts only on properties that also carry
                        // EntityFieldAttribute.
                        if (attrs != null && attrs.Length > 0 && attrs[0] is EntityIdentifierAttribute)
                        {
                            this.identifier = fieldInfo;
                        }
                    }
                }
            }
        }
    }
}
