/*
 * Customers-table entity for an individual person, extending Customer with surname, login email
 * and password, status flags, an activation code and an optional Company link. Email is the column
 * that Log.Username refers to, and ToString joins name and surname for display.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Stores information about individual customers
    /// </summary>
    [Entity("Customers")]
    [Serializable]
    public class Member : Customer
    {
        private string surname;
        [EntityField("Surname", ColumnType.String, true)]
        public string Surname
        {
            get { return surname; }
            set { surname = value; }
        }

        private string email;
        /// <summary>
        /// Target of Log.Username's EntityRelation, so log entries identify a member by this string
        /// rather than by ID.
        /// </summary>
        [EntityField("Email", ColumnType.String)]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string password;
        /// <summary>
        /// Must be kept with hash!
        /// </summary>
        [EntityField("Password", ColumnType.String)]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string registryNumber;
        [EntityField("RegistryNumber", ColumnType.String, true)]
        public string RegistryNumber
        {
            get { return registryNumber; }
            set { registryNumber = value; }
        }

        private string occupation;
        [EntityField("Occupation", ColumnType.String, true)]
        public string Occupation
        {
            get { return occupation; }
            set { occupation = value; }
        }

        /// <summary>
        /// Disabled and Deleted are separate bools, both false on a new Member; neither setter
        /// touches the other.
        /// </summary>
        private bool disabled;
        [EntityField("Disabled", ColumnType.Bool)]
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        private bool deleted;
        [EntityField("Deleted", ColumnType.Bool)]
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        private Guid? activationCode;
        [EntityField("ActivationCode", ColumnType.Guid, true)]
        public Guid? ActivationCode
        {
            get { return activationCode; }
            set { activationCode = value; }
        }

        /// <summary>
        /// Optional link to the Company row a member belongs to; null leaves the member without a
        /// company.
        /// </summary>
        private Guid? companyId;
        [EntityField("CompanyID", ColumnType.Guid, true)]
        [EntityRelation(typeof(Company), "ID")]
        public Guid? CompanyID
        {
            get { return companyId; }
            set { companyId = value; }
        }

        /// <summary>
        /// string.Format renders a null argument as empty, so Name "A" with a null Surname gives "A
        /// " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", this.Name, this.Surname);
        }
    }
}
