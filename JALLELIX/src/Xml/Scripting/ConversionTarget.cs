using System;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>Conversion targets</summary>
    /// <seealso cref="TaskSet.ConvertTask(string, JALLELIX.Xml.Scripting.ConversionTarget)"/>
    public enum ConversionTarget
    {
        /// <summary>None</summary>
        None = 0,
        /// <summary>Bool</summary>
        Bool = 1,
        /// <summary>Integer</summary>
        Integer = 2,
        /// <summary>Decimal</summary>
        Decimal = 3,
        /// <summary>Date</summary>
        Date = 4,
        /// <summary>Local date</summary>
        LocalDate = 5,
        /// <summary>Guid</summary>
        Guid = 6
    };
}
