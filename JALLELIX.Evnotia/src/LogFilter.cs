/*
 * Serializable set of optional criteria for selecting log entries: a date range, an application
 * type and a text query. It carries a username and password in the same object and does no
 * filtering itself.
 */
using System;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// An encapsulation for log resources
    /// </summary>
    [Serializable]
    public class LogFilter
    {
        public LogFilter() { }
        /// <summary>
        /// Each bound is nullable and set on its own; the class applies no ordering rule between
        /// From and To.
        /// </summary>
        private DateTime? from;
        public DateTime? From
        {
            get { return from; }
            set { from = value; }
        }

        private DateTime? to;
        public DateTime? To
        {
            get { return to; }
            set { to = value; }
        }

        /// <summary>
        /// Nullable so a filter can leave the application type open, unlike Log.ApplicationType,
        /// whose default is a real member.
        /// </summary>
        private ApplicationType? applicationType;
        public ApplicationType? ApplicationType
        {
            get { return applicationType; }
            set { applicationType = value; }
        }

        private string username;
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string query;
        /// <summary>
        /// Brings all logs that have Date(byMachine) or Description in query
        /// </summary>
        public string Query
        {
            get { return query; }
            set { query = value; }
        }
    }
}
