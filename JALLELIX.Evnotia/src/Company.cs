/*
 * Company is the Companies-table form of Customer, adding tax details, an optional sector and an
 * optional manager that refers to a Member row. Clone builds a new Company and fills it through
 * the property setters. That works for ID because Customer.ID accepts an assignment while it is
 * still empty, which it is on a fresh instance.
 */
using System;
using System.Data.SqlClient;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps Company Info.
    /// </summary>
    [Entity("Companies")]
    [Serializable]
    public class Company : Customer
    {
        private string taxDepartment;
        private string taxNumber;
        private string sector;
        /// <summary>
        /// Nullable, so a company can have no manager; when set, it refers to a Member ID through
        /// the declared relation.
        /// </summary>
        private Guid? manager;

        [EntityField("TaxDepartment", ColumnType.String)]
        public string TaxDepartment
        {
            get { return taxDepartment; }
            set { taxDepartment = value; }
        }

        [EntityField("TaxNumber", ColumnType.String)]
        public string TaxNumber
        {
            get { return taxNumber; }
            set { taxNumber = value; }
        }

        [EntityField("Sector", ColumnType.String, true)]
        public string Sector
        {
            get { return sector; }
            set { sector = value; }
        }

        [EntityField("Manager", ColumnType.Guid, true)] // Nullable
        [EntityRelation(typeof(Member), "ID")]
        public Guid? Manager
        {
            get { return manager; }
            set { manager = value; }
        }

        /// <summary>
        /// The new object's field initializer stamps RegisteredAt with the current time, and the
        /// object initializer then overwrites it with this.RegisteredAt. LastMailDateForExpiration
        /// and WrongPasswordCount are not in the list, so the clone holds null and 0 for them.
        /// </summary>
        public Company Clone()
        {
            return new Company()
            {
                ID = this.ID,
                Name = this.Name,
                Address= this.Address,
                City = this.City,
                Country = this.Country,
                CreditExpirationDate = this.CreditExpirationDate,
                CreditLastLoadingDate = this.CreditLastLoadingDate,
                Credits = this.Credits,
                District = this.District,
                Manager = this.Manager,
                PhoneNumber = this.PhoneNumber,
                RegisteredAt = this.RegisteredAt,
                Sector = this.Sector,
                TaxDepartment = this.TaxDepartment,
                TaxNumber = this.TaxNumber,
                ZipCode = this.ZipCode,
                DiscountID = this.DiscountID

            };
        }
    }
}
