using System;
using System.Globalization;
using System.Collections;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Helper class for comparisión between two objects
    /// </summary>
    internal static class CompareHelper {
        /// <summary>
        /// compares two objects. Supports all primitive objects.
        /// </summary>
        public static int Compare(object value1, object value2) {
            // Equal references return 0 at once, which also makes two nulls equal, and DBNull is
            // equal to itself as it is a singleton.
            if(value1 == value2) {
                return 0;
            }
            if(value1 == System.DBNull.Value) {
                value1 = null;
            }
            if(value2 == System.DBNull.Value) {
                value2 = null;
            }

            // After DBNull becomes null, null sorts below any value, so null against 5 gives -1
            // and 5 against null gives 1.
            if(value1 != null && value2 == null) {
                return 1;
            }
            if(value2 != null && value1 == null) {
                return -1;
            }
            if(value1 == null && value2 == null) {
                return 0;
            }

            // The second value is converted to the first one's type with the invariant culture, so
            // the string "1.5" against decimal 2 is read as 1.5m no matter what the current
            // culture is. A value that cannot be converted throws.
            if(value1.GetType() != value2.GetType()) {
                // to string doesn't work because of decimal/not compatible culture error. try different
                value2 = Convert.ChangeType(value2, value1.GetType(), CultureInfo.InvariantCulture);
            }
            IComparable comparer = value1 as IComparable;
            if(comparer != null) {
                return comparer.CompareTo(value2);
            }
            return Comparer.Default.Compare(value1, value2);
        }
    }
}
