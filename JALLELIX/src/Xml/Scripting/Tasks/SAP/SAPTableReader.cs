/*
 * Reads each cell on demand through the table's Cell(row, column) member. Rows and columns are
 * both numbered from 1: the cursor starts at 0, so the first Read moves to row 1, and ordinals run
 * from 1 to FieldCount. Only one result set is offered, Close and Dispose release nothing, and the
 * members with no matching table call throw NotSupportedException.
 */
using System;
using System.Data;

namespace JALLELIX.Xml.Scripting.Tasks.SAP
{
    /// <summary>
    /// This class adapts a SAP table as an IDataReader.
    /// </summary>
    class SAPTableReader : IDataReader
    {
        int rowNumber;
        int rowCount;
        object sapTable;

        public SAPTableReader(object sapTable)
        {
            this.sapTable = sapTable;
            // The row count is read once here, so rows added to the table after construction are
            // not visited.
            this.rowCount = ReflectionHelper.GetProperty<int>(sapTable, "RowCount");
            this.rowNumber = 0;
        }

        public void Close()
        {
        }

        public int Depth
        {
            get { return 0; }
        }

        public DataTable GetSchemaTable()
        {
            return null;
        }

        public bool IsClosed
        {
            get { return false; }
        }

        public bool NextResult()
        {
            return false;
        }

        /// <summary>
        /// Advances before testing. With a row count of 2, calls return true (row 1), true (row 2),
        /// then false; an empty table returns false on the first call.
        /// </summary>
        public bool Read()
        {
            rowNumber += 1;
            return rowNumber <= rowCount;
        }

        public int RecordsAffected
        {
            // Reports the row count captured at construction.
            get { return rowCount; }
        }

        public void Dispose()
        {
        }

        public int FieldCount
        {
            // Queried from the table on every access rather than cached.
            get { return ReflectionHelper.GetProperty<int>(sapTable, "ColumnCount"); }
        }

        public bool GetBoolean(int i)
        {
            // Like the other typed getters, this unboxes the Cell result directly, so a cell
            // holding a different type throws InvalidCastException instead of being converted.
            return ReflectionHelper.CallMethod<bool>(sapTable, "Cell", rowNumber, i);
        }

        public byte GetByte(int i)
        {
            throw new NotSupportedException();
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public char GetChar(int i)
        {
            throw new NotSupportedException();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException();
        }

        public string GetDataTypeName(int i)
        {
            throw new NotSupportedException();
        }

        public DateTime GetDateTime(int i)
        {
            return ReflectionHelper.CallMethod<DateTime>(sapTable, "Cell", rowNumber, i);
        }

        public decimal GetDecimal(int i)
        {
            return ReflectionHelper.CallMethod<decimal>(sapTable, "Cell", rowNumber, i);
        }

        public double GetDouble(int i)
        {
            return ReflectionHelper.CallMethod<double>(sapTable, "Cell", rowNumber, i);
        }

        public Type GetFieldType(int i)
        {
            throw new NotSupportedException();
        }

        public float GetFloat(int i)
        {
            return ReflectionHelper.CallMethod<float>(sapTable, "Cell", rowNumber, i);
        }

        public Guid GetGuid(int i)
        {
            throw new NotSupportedException();
        }

        public Int16 GetInt16(int i)
        {
            return ReflectionHelper.CallMethod<Int16>(sapTable, "Cell", rowNumber, i);
        }

        public Int32 GetInt32(int i)
        {
            return ReflectionHelper.CallMethod<Int32>(sapTable, "Cell", rowNumber, i);
        }

        public Int64 GetInt64(int i)
        {
            return ReflectionHelper.CallMethod<Int64>(sapTable, "Cell", rowNumber, i);
        }

        public string GetName(int i)
        {
            return ReflectionHelper.GetIndexedProperty<string>(sapTable, "ColumnName", i);
        }

        /// <summary>
        /// Compares names case-sensitively over columns 1 to FieldCount and returns -1 when none
        /// matches.
        /// </summary>
        public int GetOrdinal(string name)
        {
            for (int i = 1; i < FieldCount + 1; i++) {
                if (GetName(i) == name) {
                    return i;
                }
            }
            return -1;
        }

        public string GetString(int i)
        {
            return ReflectionHelper.CallMethod<string>(sapTable, "Cell", rowNumber, i);
        }

        public object GetValue(int i)
        {
            return ReflectionHelper.CallMethod(sapTable, "Cell", rowNumber, i);
        }

        /// <summary>
        /// Copies the smaller of FieldCount and the array length, placing column 1 in slot 0. With
        /// 5 columns and an array of 3, slots 0 to 2 get columns 1 to 3 and the result is 3.
        /// </summary>
        public int GetValues(object[] values)
        {
            int count = 0;
            for (int i = 1; i < FieldCount + 1 && i <= values.Length; i++) {
                values[i - 1] = GetValue(i);
                count++;
            }
            return count;
        }

        public bool IsDBNull(int i)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Resolves the name through GetOrdinal, then reads that column of the current row.
        /// </summary>
        public object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        /// <summary>
        /// Takes a 1-based column number, like the other getters.
        /// </summary>
        public object this[int i]
        {
            get { return GetValue(i); }
        }
    }
}
