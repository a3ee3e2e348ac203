/*
 * Wraps Type.InvokeMember so callers can read properties, read indexed properties, set properties
 * and call methods on objects known only at run time, such as the SAP COM objects. Each method
 * catches TargetInvocationException and rethrows its inner exception, so callers see the error
 * raised by the invoked member. The generic overloads cast the untyped result. A type mismatch
 * throws InvalidCastException, and a null result throws NullReferenceException when a value type
 * is expected.
 */
using System;
using System.Reflection;

namespace JALLELIX.Xml.Scripting.Tasks.SAP
{
    static class ReflectionHelper
    {
        public static object GetProperty(object obj, string name)
        {
            try {
                Type objType = obj.GetType();
                // Only the GetProperty flag is passed here, while SetProperty and CallMethod add
                // case-insensitive, public, instance-or-static lookup and optional-parameter
                // binding.
                return objType.InvokeMember(name, BindingFlags.GetProperty, null, obj, null);
            }
            catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        public static T GetProperty<T>(object obj, string name)
        {
            return (T)GetProperty(obj, name);
        }
        public static object GetIndexedProperty(object obj, string name, int index)
        {
            try {
                Type objType = obj.GetType();
                // The index is passed as the property's single argument, as in ColumnName(i).
                return objType.InvokeMember(name, BindingFlags.GetProperty, null, obj, new object[] { index });
            }
            catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        public static T GetIndexedProperty<T>(object obj, string name, int index)
        {
            return (T)GetIndexedProperty(obj, name, index);
        }

        public static void SetProperty(object obj, string name, object value)
        {
            try {
                BindingFlags flags = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.OptionalParamBinding | BindingFlags.FlattenHierarchy;
                // PutDispProperty selects the COM property-put member of the object rather than an
                // ordinary setter.
                flags |= BindingFlags.PutDispProperty;
                Type objType = obj.GetType();
                objType.InvokeMember(name, flags, null, obj, new object[] { value });
            }
            catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        public static object CallMethod(object obj, string name, params object[] arguments)
        {
            try {
                BindingFlags flags = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.OptionalParamBinding | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                flags |= BindingFlags.InvokeMethod;
                Type objType = obj.GetType();
                // OptionalParamBinding lets a call supply fewer arguments than the member declares
                // when the missing trailing ones have defaults.
                return objType.InvokeMember(name, flags, null, obj, arguments);
            }
            catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        public static T CallMethod<T>(object obj, string name, params object[] arguments)
        {
            return (T)CallMethod(obj, name, arguments);
        }
    }
}
