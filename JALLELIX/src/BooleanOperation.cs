using System;

namespace JALLELIX
{
    /// <summary>Boolean operations used in logic filters.</summary>
    /// <seealso cref="T:JALLELIX.Criteria" />
    /// <seealso cref="T:JALLELIX.CriteriaBlock" />
    /// <seealso cref="T:JALLELIX.Filter" />
    public enum BooleanOperation
    {
        /// <summary>No operation</summary>
        None = 0,
        /// <summary>And operation</summary>
        And = 1,
        /// <summary>Or operation</summary>
        Or = 2
    };
}
