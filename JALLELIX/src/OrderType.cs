namespace JALLELIX
{
    /// <summary>Specifies sort order.</summary>
    /// <seealso cref="T:JALLELIX.OrderColumn" />
    public enum OrderType
    {
        /// <summary>No sorting</summary>
        None = 0,
        /// <summary>Ascending sort order</summary>
        Ascending = 1,
        /// <summary>Descending sort order</summary>
        Descending = 2
    };
}
