namespace JALLELIX
{
    /// <summary>Enumeration of primitives data types.</summary>
    public enum PrimitiveDataType
    {
        /// <summary>Text type</summary>
        Text = ColumnType.Text,
        /// <summary>Decimal type</summary>
        Decimal = ColumnType.Decimal,
        /// <summary>Integer type</summary>
        Integer = ColumnType.Integer,
        /// <summary>Date type</summary>
        Date = 51,
        /// <summary>Time type</summary>
        Time = 52,
        /// <summary>DateTime type</summary>
        DateTime = ColumnType.DateTime,
        /// <summary>Boolean type</summary>
        Boolean = ColumnType.Boolean,
        /// <summary>Guid type</summary>
        Guid = ColumnType.Guid
    }

}
