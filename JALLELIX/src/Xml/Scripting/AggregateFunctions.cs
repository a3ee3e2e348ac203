namespace JALLELIX.Xml.Scripting
{
    /// <summary>Defines aggregate function types.</summary>
    /// <seealso cref="AggregateResultTask"/>
    public enum AggregateFunctions
    {
        /// <summary>No function.</summary>
        None = 0,
        /// <summary>Count function.</summary>
        Count = 1,
        /// <summary>Sum function.</summary>
        Sum = 2,
        /// <summary>Minimum function.</summary>
        Min = 3,
        /// <summary>Maximum function.</summary>
        Max = 4
    }
}
