using System;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Data;
using System.Globalization;

namespace JALLELIX {
	/// <summary>
	/// Provides data type conversion to or from objects.
	/// </summary>
	public static class TypeHelper {

		/// <summary>
		/// Gets fully qualified type name without assembly version information.
		/// </summary>
		/// <param name="type">Type object.</param>
		/// <returns>Fully qualified type name without assembly version information.</returns>
		public static string GetSimpleType(Type type) {
			if (type == null)
				throw new ArgumentNullException("type");

			// Keeps only the full type name and the assembly name, dropping version, culture
			// and key of the type's own assembly.
			return type.FullName + ", " + type.Assembly.GetName().Name;
		} // GetSimpleType

		/// <summary>
		/// Gets type from type name.
		/// </summary>
		/// <param name="type">AssemblyQualifiedName of type object.</param>
		/// <param name="throwOnError">true to throw an exception if
		/// the type cannot be found. false to return null if the type
		/// cannot be found, instead of throwing an exception. Specifying
		/// false also suppresses some other exception conditions, but
		/// not all of them. See the Exceptions section.</param>
		/// <returns>Type object or null.</returns>
		public static Type GetType(string type, bool throwOnError) {
			if (type == null)
				throw new ArgumentNullException("type");

			return Type.GetType(type, throwOnError);
		} // GetType

		/// <summary>
		/// Gets type from column type.
		/// </summary>
		/// <param name="type">Column type.</param>
		/// <returns>Type object.</returns>
		public static Type GetType(ColumnType type) {
			switch (type) {
				case ColumnType.Blob:
					return typeof(byte[]);
				case ColumnType.Boolean:
					return typeof(System.Boolean);
				case ColumnType.Char:
					return typeof(string);
				case ColumnType.DateTime:
					return typeof(System.DateTime);
				case ColumnType.Decimal:
					return typeof(decimal);
				case ColumnType.Guid:
					return typeof(Guid);
				case ColumnType.Integer:
					return typeof(int);
				case ColumnType.Text:
					return typeof(string);
				case ColumnType.VarChar:
					return typeof(string);
				default:
					// Also reached for Xml, which GetColumnType produces from XmlReader.
					return typeof(object);
			}
		} // GetType

		/// <summary>
		/// Gets type from data type.
		/// </summary>
		/// <param name="type">Data type.</param>
		/// <returns>Type object.</returns>
		public static Type GetType(PrimitiveDataType type) {
			switch (type) {
				case PrimitiveDataType.Date:
					return typeof(System.DateTime);
				case PrimitiveDataType.DateTime:
					return typeof(System.DateTime);
				case PrimitiveDataType.Decimal:
					return typeof(decimal);
				case PrimitiveDataType.Integer:
					return typeof(int);
				case PrimitiveDataType.Text:
					return typeof(string);
				case PrimitiveDataType.Time:
					return typeof(System.DateTime);
				default:
					// Unlike the ColumnType overload, an unknown kind throws instead of returning
					// object.
					throw new Exception("Invalid data type.");
			}
		} // GetType

		/// <summary>
		/// Gets column type from type.
		/// </summary>
		/// <param name="type">Type object.</param>
		/// <returns>Column type.</returns>
		public static ColumnType GetColumnType(Type type) {
			// Nullable types map like their underlying type, so int? gives Integer.
			if (Nullable.GetUnderlyingType(type) != null)
				return GetColumnType(Nullable.GetUnderlyingType(type));

			if (type == typeof(byte[]))
				return ColumnType.Blob;

			if (type == typeof(bool))
				return ColumnType.Boolean;

			// Not symmetric with GetType(ColumnType): Char maps back to string, and float's
			// Decimal maps back to decimal.
			if (type == typeof(char[]))
				return ColumnType.Char;

			if (type == typeof(DateTime))
				return ColumnType.DateTime;

			if ((type == typeof(decimal)) || (type == typeof(float)))
				return ColumnType.Decimal;

			if (type == typeof(Guid))
				return ColumnType.Guid;

			if (type == typeof(int))
				return ColumnType.Integer;

			if (type == typeof(System.Xml.XmlReader))
				return ColumnType.Xml;

			if (type == typeof(string))
				return ColumnType.VarChar;

			// Any other type, e.g. long or double, is rejected.
			throw new NotSupportedException(type.ToString());
		} // GetColumnType

		/// <summary>
		/// Converts string into object.
		/// </summary>
		/// <param name="value">String value.</param>
		/// <param name="type">Type of converted object.</param>
		/// <returns>Object converted from string.</returns>
		[Obsolete("Use Parse(string, Type, IFormatProvider) instead.")]
		public static object Parse(string value, Type type) {
			return Parse(value, type, System.Globalization.CultureInfo.InvariantCulture);
		} // Parse

		/// <summary>
		/// Converts string into object.
		/// </summary>
		/// <param name="value">String value.</param>
		/// <param name="type">Type of converted object.</param>
		/// <param name="provider">An IFormatProvider interface implementation that supplies 
		/// culture-specific information.</param>
		/// <returns>Object converted from string.</returns>
		public static object Parse(string value, Type type, IFormatProvider provider) {
			if (type == null)
				throw new ArgumentNullException("type");

			// Accepts member names or numeric strings, and is case-sensitive.
			if (type.IsEnum) {
				// enum
				return Enum.Parse(type, value);
			} // enum

			if (type == typeof(DateTime)) {
				// A string with no zone is read as local time; one with a zone is adjusted to
				// local. Either way the next step returns a UTC value, so Parse(ToString(d))
				// round-trips a UTC date.
				DateTime d = DateTime.Parse(value, provider, System.Globalization.DateTimeStyles.AssumeLocal);
				if (d.Kind != DateTimeKind.Utc) {
					d = d.ToUniversalTime();
				}
				return d;
			}

			// Runs after the DateTime branch, so an empty date string still throws. For other
			// value types a public "Empty" field, such as Guid.Empty, stands in for "". If there
			// is no such field, parsing continues and will usually throw.
			if ((value == string.Empty) && type.IsValueType) {
				FieldInfo field = type.GetField("Empty");
				if (field != null)
					return field.GetValue(null);
			}

			try {
				// Parse(string,IFormatProvider)
				MethodInfo mi = type.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
				// The culture-aware overload is tried first. The return type check skips Parse
				// methods that return some other type.
				if ((mi != null) && mi.IsStatic && mi.IsPublic && (mi.ReturnType == type))
					return mi.Invoke(null, new object[] { value, provider });

				// Parse(string)
				mi = type.GetMethod("Parse", new Type[] { typeof(string) });
				if ((mi != null) && mi.IsStatic && mi.IsPublic && (mi.ReturnType == type))
					return mi.Invoke(null, new object[] { value });

				// ctor(string)
				ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(string) });
				if ((ci != null) && ci.IsPublic)
					return ci.Invoke(new object[] { value });

				// IConvertible
				return Convert.ChangeType(value, type, provider);
			} catch (TargetInvocationException ex) {
				// Unwraps the reflection wrapper so callers see the exception thrown by Parse or
				// the constructor itself.
				throw ex.InnerException;
			}
		} // Parse

		/// <summary>
		/// Converts value object into string for storage in XML or database.
		/// </summary>
		/// <param name="value">Value object.</param>
		/// <returns>String representation of value - for storage in XML or database.</returns>
		[Obsolete("Use ToString(object,IFormatProvider) method instead.")]
		public static string ToString(object value) {
			return ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		} // ToString

		/// <summary>
		/// Converts value object into string for storage in XML or database.
		/// </summary>
		/// <param name="value">Value object.</param>
		/// <param name="provider">An IFormatProvider interface implementation that supplies 
		/// culture-specific information.</param>
		/// <returns>String representation of value - for storage in XML or database.</returns>
		public static string ToString(object value, IFormatProvider provider) {
			if (value == null)
				return null;
			if (value.GetType() == typeof(string))
				return (string)value;
			if ((value.GetType() == typeof(DateTime)) && (((DateTime)value).Kind == DateTimeKind.Utc)) {
				// Only UTC values get this form; "u" gives "yyyy-MM-dd HH:mm:ssZ", and swapping
				// the space for "T" yields "yyyy-MM-ddTHH:mm:ssZ". Local or unspecified dates fall
				// through and are formatted by the provider's culture.
				return ((DateTime)value).ToString("u", provider).Replace(" ", "T");
			}
			// Covers types such as Guid and TimeSpan. A value that is neither IFormattable nor
			// IConvertible makes Convert.ChangeType throw InvalidCastException.
			if ((value is IFormattable) && !(value is IConvertible))
				return ((IFormattable)value).ToString(null, provider);

			return (string)Convert.ChangeType(value, typeof(string), provider);
		} // ToString


		/// <summary>
		/// Checks conversion of value to target type and performs it
		/// if necessary. If the valuse cannot be converted an exception
		/// is thrown.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="targetType">Target type.</param>
		/// <param name="provider">Type provider.</param>
		/// <returns>Converted value.</returns>
		public static object CheckType(object value, Type targetType, IFormatProvider provider) {
			// Conversion always goes through text, e.g. int 5 becomes "5" and then 5m for decimal.
			// Null and values already of the target type are returned unchanged.
			if ((value != null) && (value.GetType() != targetType)) {
				return TypeHelper.Parse(TypeHelper.ToString(value, provider), targetType, provider);
			}
			return value;
		} // CheckType

		/// <summary>
		/// Checks conversion of value to target type and performs it
		/// if necessary. If the valuse cannot be converted an exception
		/// is thrown.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="targetType">Target type.</param>
		/// <param name="provider">Type provider.</param>
		/// <returns>Converted value.</returns>
		public static object CheckType(object value, ColumnType targetType, IFormatProvider provider) {
			return CheckType(value, TypeHelper.GetType(targetType), provider);
		} // CheckType

	} // TypeHelper
} // JALLELIX
