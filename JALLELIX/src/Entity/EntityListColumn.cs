/*
 * Produces list column descriptions from the public properties of an entity type that carry
 * EntityFieldAttribute, found by reflection. GetListColumns scans every public property and passes
 * each marked one to GetListColumn(Type, PropertyInfo). The string overload instead resolves a
 * path of the form "Property" or "Property.Sub" and derives the column's data type. Both overloads
 * qualify the column name with the type's simple name, and both reject properties without the
 * attribute.
 */
namespace JALLELIX.Entity {
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    using System.ComponentModel;

    [Serializable]
    public class EntityListColumn : ListColumn
    {
        [Obsolete("Use static GetListColumn method instead.")]
        public EntityListColumn(string columnName, Type dataType) :
            base(columnName, dataType)
        {
        }

        [Obsolete("Use static GetListColumn method instead.")]
        public EntityListColumn(string columnName, string format, Type dataType) :
            base(columnName, format, dataType)
        {
        }

        [Obsolete("Use GetListColumns(Type) method instead.")]
        public static ListColumn[] GetListColumns<T>()
        {
            return GetListColumns(typeof(T));
        }

        /// <summary>
        /// Properties lacking EntityFieldAttribute are skipped silently, so the result may be empty
        /// but never holds unmarked columns.
        /// </summary>
        public static ListColumn[] GetListColumns(Type type)
        {
            PropertyInfo[] properties = type.GetProperties();
            List<ListColumn> list = new List<ListColumn>(properties.Length);
            foreach(PropertyInfo property in properties){
                if(GetFieldAttribute(property) != null){
                    list.Add(GetListColumn(type, property));
                }
            }
            return list.ToArray();
        }

        public static ListColumn GetListColumn(Type type, string propertyName)
        {
            if(type == null){
                throw new ArgumentNullException("type");
            }
            if(string.IsNullOrEmpty(propertyName)){
                throw new ArgumentNullException("propertyName");
            }
            // Only a path with exactly two segments sets a sub-property; "A.B.C" splits into three
            // parts and is treated as plain "A", while the full string is still kept as the
            // column's first argument.
            string[] parts = propertyName.Split('.');
            string mainPropertyName = parts[0];
            string subPropertyName = null;
            if(parts.Length == 2){
                subPropertyName = parts[1];
            }
            // Only the first segment is looked up on the type; the sub-property name is not
            // checked against anything.
            PropertyInfo property = type.GetProperty(mainPropertyName);
            if(property == null){
                throw new ArgumentException("Property " + propertyName + " could not found on " + type.Name + " type.");
            }
            if(GetFieldAttribute(property) == null){
                throw new ArgumentException("Property " + propertyName + " is not a entity field.");
            }

            string columnName = type.Name + "." + property.Name;
            Type dataType = property.PropertyType;
            // Nullable property types are unwrapped, so an int? property yields a column typed
            // int.
            if(dataType.IsGenericType && dataType.GetGenericTypeDefinition() == typeof(Nullable<>)){
                NullableConverter converter = new NullableConverter(dataType);
                dataType = converter.UnderlyingType;
            }

            if(subPropertyName != null){
                columnName = columnName + "." + subPropertyName;
                // Example: type Order with "Items.Count" gives column name "Order.Items.Count" and
                // data type int, whatever the type of Items is; the comparison ignores case, so
                // "count" matches too.
                if(subPropertyName.ToUpperInvariant() == "COUNT"){
                    dataType = typeof(int);
                }
            }
            // The caller's path goes first and the qualified name second, matching the base
            // constructor that takes (columnName, format, dataType).
            return new EntityListColumn(propertyName, columnName, dataType);
        }

        public static ListColumn GetListColumn(Type type, PropertyInfo property)
        {
            if(type == null){
                throw new ArgumentNullException("type");
            }
            if(property == null){
                throw new ArgumentNullException("property");
            }
            if(GetFieldAttribute(property) == null){
                throw new ArgumentException("Property " + property.Name + " is not a entity field.");
            }
            // Unlike the string overload, the property type is passed unchanged, so Nullable<>
            // types are not unwrapped here.
            string columnName = type.Name + "." + property.Name;
            return new EntityListColumn(property.Name, columnName, property.PropertyType);
        }

        /// <summary>
        /// Inherited attributes count, and when several are found only the first is returned; null
        /// means the property is not an entity field.
        /// </summary>
        private static EntityFieldAttribute GetFieldAttribute(PropertyInfo property)
        {
            object[] attributes = property.GetCustomAttributes(typeof(EntityFieldAttribute), true);
            if(attributes.Length > 0){
                return (EntityFieldAttribute)attributes[0];
            }
            return null;
        }
    }
}
