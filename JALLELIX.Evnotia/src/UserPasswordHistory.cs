/*
 * UserPasswordHistory-table entity recording one earlier password of a user with the time it was
 * changed.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps the previous passwords of users.
    /// </summary>
    [Entity("UserPasswordHistory")]
    [Serializable]
    public class UserPasswordHistory
    {
        /// <summary>
        /// Id is a nullable Guid without an EntityIdentifier attribute, unlike the IDs of the other
        /// entities.
        /// </summary>
        private Guid? id;
        private string user;
        /// <summary>
        /// ChangeDate is a non-nullable DateTime, so an unset one reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        private DateTime changeDate;
        private string password;

        [EntityField("Id", ColumnType.Guid, true)]
        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        [EntityField("User", ColumnType.String, true)]
        public string User
        {
            get { return user; }
            set { user = value; }
        }

        [EntityField("ChangeDate", ColumnType.DateTime, true)]
        public DateTime ChangeDate
        {
            get { return changeDate; }
            set { changeDate = value; }
        }

        [EntityField("Password", ColumnType.String, true)]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
