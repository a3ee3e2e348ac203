/*
 * Logs-table entity for one log entry: who, what kind, when, from which application, plus a text
 * description. Username refers to a Member's Email rather than an ID, and Date is stamped in UTC
 * on creation.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Represents a log entity
    /// </summary>
    [Entity("Logs")]
    [Serializable]
    public class Log
    {
        private string username;
        /// <summary>
        /// LogType starts at 1, so a Log whose Type is never set holds 0, which names no LogType
        /// member. ApplicationType starts at 0, so its default is WindowsAppApplication.
        /// </summary>
        private LogType type;
        private DateTime date = DateTime.Now.ToUniversalTime();
        private ApplicationType applicationType;
        private string description;

        /// <summary>
        /// Which is taken from Member entity.
        /// </summary>
        [EntityField("Username", ColumnType.String, true)]
        [EntityRelation(typeof(Member), "Email")]
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        [EntityField("Type", ColumnType.Int)]
        public LogType Type
        {
            get { return type; }
            set { type = value; }
        }

        [EntityField("Date", ColumnType.DateTime)]
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        [EntityField("ApplicationType", ColumnType.Int)]
        public ApplicationType ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }
        /// <summary>
        /// Please give empty value instead of null.
        /// </summary>
        [EntityField("Description", ColumnType.Text)]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
