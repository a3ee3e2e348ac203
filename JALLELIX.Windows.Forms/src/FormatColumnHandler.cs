using System;

namespace JALLELIX.Windows.Forms
{
    /// <summary>
    /// Represents the method that formats the value of a column.
    /// </summary>
    /// <param name="type">The type of the value.</param>
    /// <param name="value">The value to format.</param>
    /// <returns>The formatted value.</returns>
    public delegate string FormatColumnHandler(Type type, object value);
}
