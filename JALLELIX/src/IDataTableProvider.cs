using System.Collections.Generic;
using System.Data;

namespace JALLELIX
{
    /// <summary>Provides methods for getting <see cref="T:System.Data.DataTable" /> instances of data.</summary>
    public interface IDataTableProvider
    {
        /// <summary>Gets <see cref="T:System.Data.DataTable" /> instance using defined columns.</summary>
        /// <param name="columns">List of columns, which should be queried</param>
        /// <returns>
        /// An instance of <see cref="T:System.Data.DataTable">DataTable</see> containing the requested data<br />
        /// Null if not data was found.
        /// </returns>
        DataTable GetData(ListColumn[] columns);
    }
}
