/*
 * Describes the columns of a file list: Id and Name as strings, Type as FileType, and the created
 * and modified dates as DateTime, each with identical column name and format.
 */
using JALLELIX;
using System;

namespace JALLELIX.Evnotia.WinControls
{
    public class FileListColumn : ListColumn
    {
        public FileListColumn(string columnName, string format, Type dataType)
            : base(columnName, format, dataType) { }

        /// <summary>
        /// Returns the five columns in a fixed order: Id, Name, Type, CreatedDate, ModifiedDate.
        /// </summary>
        public override ListColumn[] GetAllColumns()
        {
            return new ListColumn[] { Id, Name, Type, CreatedDate, ModifiedDate };
        }

        /// <summary>
        /// Each static column property builds a new instance on every read, so two reads never
        /// return the same object.
        /// </summary>
        public static ListColumn Id
        {
            get
            {
                return new FileListColumn("Id", "Id", typeof(string));
            }
        }

        public static ListColumn Name
        {
            get
            {
                return new FileListColumn("Name", "Name", typeof(string));
            }
        }

        public static ListColumn Type
        {
            get
            {
                return new FileListColumn("Type", "Type", typeof(FileType));
            }
        }

        public static ListColumn CreatedDate
        {
            get
            {
                return new FileListColumn("CreatedDate", "CreatedDate", typeof(DateTime));
            }
        }

        public static ListColumn ModifiedDate
        {
            get
            {
                return new FileListColumn("ModifiedDate", "ModifiedDate", typeof(DateTime));
            }
        }
    }
}
