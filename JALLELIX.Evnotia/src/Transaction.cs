/*
 * An entity mapped to the Transactions table. Each property pairs with a column, ID is the
 * identifier, and CustomerID relates to Customer's ID. The enum properties are stored as Int
 * columns.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps a credit transaction (buying, transfer, registration) of a customer.
    /// </summary>
    [Entity("Transactions")]
    [Serializable]
    public class Transaction
    {
        /// <summary>
        /// Stays Guid.Empty until it is set, because nothing here generates the identifier.
        /// </summary>
        private Guid id;
        private Guid customerId;
        private TransactionType type;
        private TransactionStatus status;
        private BuyingType buyingType;
        /// <summary>
        /// A plain int holding the credit count. The class puts no sign or range rule on it.
        /// </summary>
        private int credits;
        /// <summary>
        /// Set at construction to the current UTC time, so a new transaction is stamped without any
        /// call. The Date setter replaces this value.
        /// </summary>
        private DateTime date = DateTime.Now.ToUniversalTime();

        [EntityField("ID", ColumnType.Guid)]
        [EntityIdentifier]
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The customer (member or company) whose credits the transaction changes.
        /// </summary>
        [EntityField("CustomerID", ColumnType.Guid)]
        [EntityRelation(typeof(Customer), "ID")]
        public Guid CustomerID
        {
            get { return customerId; }
            set { customerId = value; }
        }

        [EntityField("Type", ColumnType.Int)]
        public TransactionType Type
        {
            get { return type; }
            set { type = value; }
        }

        [EntityField("Status", ColumnType.Int)]
        public TransactionStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        [EntityField("BuyingType", ColumnType.Int)]
        public BuyingType BuyingType
        {
            get { return buyingType; }
            set { buyingType = value; }
        }

        [EntityField("Credits", ColumnType.Int)]
        public int Credits
        {
            get { return credits; }
            set { credits = value; }
        }

        [EntityField("Date", ColumnType.DateTime)]
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
    }
}
