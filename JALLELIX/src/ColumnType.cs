using System;

namespace JALLELIX
{
    /// <summary>Specifies the type of a column.</summary>
    /// <seealso cref="T:JALLELIX.Column" />
    public enum ColumnType
    {
        /// <summary>None</summary>
        None = 0,
        /// <summary>Signed 32-bit integer value</summary>
        Integer = 1,
        /// <summary>Fixed length character</summary>
        Char = 2,
        /// <summary>Variable length character</summary>
        VarChar = 3,
        /// <summary>Variable length binary large object</summary>
        Blob = 4,
        /// <summary>Date/Datetime and time</summary>
        DateTime = 5,
        /// <summary>True/False value</summary>
        Boolean = 6,
        /// <summary>Decimal value (18,3)</summary>
        Decimal = 7,
        /// <summary>Guid value</summary>
        Guid = 8,
        /// <summary>Variable length character</summary>
        Text = 9,
        /// <summary>Variable length XML content</summary>
        Xml = 10,
        /// <summary>Variable length character (same as <see cref="VarChar"/>)</summary>
        String = VarChar,
        /// <summary>Signed 32-bit integer value (same as <see cref="Integer"/>)</summary>
        Int = Integer,
        /// <summary>True/False value (same as <see cref="Boolean"/>)</summary>
        Bool = Boolean,
        /// <summary>Variable length binary large object (same as <see cref="Blob"/>)</summary>
        Binary = Blob
    };
}
