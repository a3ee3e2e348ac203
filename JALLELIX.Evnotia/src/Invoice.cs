/*
 * Invoices-table entity holding the name, address, company and tax details entered for billing a
 * bank transaction, keyed by a string order ID. Its contact columns share Customer's names, but
 * Invoice neither derives from Customer nor declares a relation to it, so these values sit in the
 * Invoices row alone. TransactionID is optional and carries no EntityRelation either.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Holds the information that given by customer of E-Ticaret to fill invoice in the bank
    /// </summary>
    [Entity("Invoices")]
    [Serializable]
    public class Invoice
    {
        /// <summary>
        /// Nullable, so an invoice row can hold no transaction ID. Unlike Attachment.TransactionID,
        /// it has no EntityRelation to Transaction.
        /// </summary>
        private Guid? transactionId;
        /// <summary>
        /// The identifier is a caller-supplied string rather than a Guid, so uniqueness depends on
        /// the order IDs callers assign; nothing here generates or checks one.
        /// </summary>
        private string orderId;
        private string name;
        /// <summary>
        /// Free-text description; unlike the contact columns below, it has no same-named column in
        /// Customer.
        /// </summary>
        private string description;
        private string phoneNumber;
        private string address;
        private string district;
        private string country;
        private string city;
        private string zipCode;
        /// <summary>
        /// RegistryNumber, TaxDepartment and TaxNumber share names with Member and Company columns.
        /// Here Company is free text, not a reference to a Company row.
        /// </summary>
        private string registryNumber;
        private string company;
        private string taxDepartment;
        private string taxNumber;

        [EntityField("TransactionID", ColumnType.Guid, true)]
        public Guid? TransactionID
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        [EntityField("OrderID", ColumnType.String)]
        [EntityIdentifier]
        public string OrderID
        {
            get { return orderId; }
            set { orderId = value; }
        }

        [EntityField("Name", ColumnType.String, true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [EntityField("Description", ColumnType.String, true)]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [EntityField("PhoneNumber", ColumnType.String, true)]
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        [EntityField("Address", ColumnType.String, true)]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        [EntityField("District", ColumnType.String, true)]
        public string District
        {
            get { return district; }
            set { district = value; }
        }

        [EntityField("Country", ColumnType.String, true)]
        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        [EntityField("City", ColumnType.String, true)]
        public string City
        {
            get { return city; }
            set { city = value; }
        }

        [EntityField("ZipCode", ColumnType.String, true)]
        public string ZipCode
        {
            get { return zipCode; }
            set { zipCode = value; }
        }

        [EntityField("RegistryNumber", ColumnType.String, true)]
        public string RegistryNumber
        {
            get { return registryNumber; }
            set { registryNumber = value; }
        }

        [EntityField("Company", ColumnType.String, true)]
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        [EntityField("TaxDepartment", ColumnType.String, true)]
        public string TaxDepartment
        {
            get { return taxDepartment; }
            set { taxDepartment = value; }
        }

        [EntityField("TaxNumber", ColumnType.String, true)]
        public string TaxNumber
        {
            get { return taxNumber; }
            set { taxNumber = value; }
        }

    }
}
