using System;

namespace JALLELIX
{
    /// <summary>Types of compare operations, used in criterias.</summary>
    /// <remarks>Some constants are only meaningfull for certain data types.</remarks>
    /// <seealso cref="T:JALLELIX.Criteria" />
    [Flags]
    public enum CompareOperation
    {
        /// <summary>Equal</summary>
        Equal = 1,
        /// <summary>Different</summary>
        Different = 2,
        /// <summary>Greater</summary>
        Greater = 4,
        /// <summary>Greater or equal</summary>
        GreaterOrEqual = Greater|Equal,
        /// <summary>Lesser</summary>
        Less = 8,
        /// <summary>Lesser or equal</summary>
        LessOrEqual = Less|Equal,
        /// <summary>Like operator(for text only)</summary>
        Like = 16,
        /// <summary>Not like operator(for text only)</summary>
        NotLike = 32,

        /// <summary>All numerical comparing possibilities</summary>
        NumericalCompareOperation = Equal|Different|Greater|Less,

        /// <summary>All text comparing possibilities</summary>
        TextCompareOperation = Equal|Different|Like|NotLike,

        /// <summary>All object comparing possibilities</summary>
        ObjectCompareOperation = Equal|Different,

        /// <summary>All possible compare operations</summary>
        All = Equal|Different|Greater|Less|Like|NotLike
    };
}
