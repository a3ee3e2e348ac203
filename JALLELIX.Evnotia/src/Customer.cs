/*
 * Shared base of Member and Company: both inherit the column mappings declared here, while each
 * subclass supplies its own Entity table name. The ID setter accepts only a first real assignment,
 * and RegisteredAt is stamped in UTC when the object is created.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps customer info(Member or Company)
    /// </summary>
    [Serializable]
    public class Customer
    {
        private Guid id;
        [EntityField("ID", ColumnType.Guid)]
        [EntityIdentifier]
        public Guid ID
        {
            get { return id; }
            // Write-once rule: while id is Guid.Empty, any value is stored; once it holds a
            // non-empty value, every further set throws. Assigning Guid.Empty leaves the ID empty,
            // so a later set still succeeds. Setting X and then Y throws on Y.
            set
            {
                if (id == Guid.Empty)
                    id = value;
                else
                    throw new Exception("Id property can not be set");
            }
        }

        private string name;
        [EntityField("Name", ColumnType.String, true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        private string phoneNumber;
        [EntityField("PhoneNumber", ColumnType.String, true)]
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        private string address;
        [EntityField("Address", ColumnType.String, true)]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string district;
        [EntityField("District", ColumnType.String, true)]
        public string District
        {
            get { return district; }
            set { district = value; }
        }

        private string country;
        [EntityField("Country", ColumnType.String, true)]
        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        private string city;
        [EntityField("City", ColumnType.String, true)]
        public string City
        {
            get { return city; }
            set { city = value; }
        }


        private string zipCode;
        [EntityField("ZipCode", ColumnType.String, true)]
        public string ZipCode
        {
            get { return zipCode; }
            set { zipCode = value; }
        }

        /// <summary>
        /// Initialized to the current time in UTC at construction; a value assigned later through
        /// the setter replaces it, as Company.Clone does.
        /// </summary>
        private DateTime registeredAt = DateTime.Now.ToUniversalTime();
        [EntityField("RegisteredAt", ColumnType.DateTime)]
        public DateTime RegisteredAt
        {
            get { return registeredAt; }
            set { registeredAt = value; }
        }

        /// <summary>
        /// Null until assigned. With Credits and CreditExpirationDate these match in type the
        /// Count, ExpiredAt and LastLoadingDate of CreditState and CreditResult.
        /// </summary>
        private DateTime? creditLastLoadingDate;
        [EntityField("CreditLastLoadingDate", ColumnType.DateTime, true)]
        public DateTime? CreditLastLoadingDate
        {
            get { return creditLastLoadingDate; }
            set { creditLastLoadingDate = value; }
        }

        private DateTime? creditExpirationDate;
        [EntityField("CreditExpirationDate", ColumnType.DateTime, true)]
        public DateTime? CreditExpirationDate
        {
            get { return creditExpirationDate; }
            set { creditExpirationDate = value; }
        }

        private DateTime? lastMailDateForExpiration;
        [EntityField("LastMailDateForExpiration", ColumnType.DateTime, true)]
        public DateTime? LastMailDateForExpiration
        {
            get { return lastMailDateForExpiration; }
            set { lastMailDateForExpiration = value; }
        }

        /// <summary>
        /// Plain int column with no bounds check, so zero and negative balances are stored as
        /// given.
        /// </summary>
        private int credits;
        [EntityField("Credits", ColumnType.Int)]
        public int Credits
        {
            get { return credits; }
            set { credits = value; }
        }

        /// <summary>
        /// Optional link to a Discount row; null leaves the customer without a linked discount.
        /// </summary>
        private Guid? discountId;
        [EntityField("DiscountID", ColumnType.Guid, true)]
        [EntityRelation(typeof(Discount), "ID")]
        public Guid? DiscountID
        {
            get { return discountId; }
            set { discountId = value; }
        }

        /// <summary>
        /// Nothing in this class increments or resets it; it is a stored counter that callers
        /// update.
        /// </summary>
        private int wrongPasswordCount;
        /// <summary>
        /// Count of wrong password attempts of customer.
        /// </summary>
        [EntityField("WrongPasswordCount", ColumnType.Int)]
        public int WrongPasswordCount
        {
            get { return wrongPasswordCount; }
            set { wrongPasswordCount = value; }
        }
    }
}
