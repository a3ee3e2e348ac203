/*
 * Discounts-table entity naming a percentage rate for one buying type. The Rate setter enforces
 * the 0 to 100 range, while the other properties accept any value.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Represents a discount entity for transactions
    /// </summary>
    [Entity("Discounts")]
    [Serializable]
    public class Discount
    {
        private Guid id;
        private string name;
        /// <summary>
        /// Mapped to an Int column, so the enum's numeric value is the mapped value.
        /// </summary>
        private BuyingType buyingType;
        private int rate;
        private string description;

        [EntityField("ID", ColumnType.Guid)]
        [EntityIdentifier]
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        [EntityField("Name", ColumnType.String)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [EntityField("BuyingType", ColumnType.Int)]
        public BuyingType BuyingType
        {
            get { return buyingType; }
            set { buyingType = value; }
        }

        [EntityField("Rate", ColumnType.Int)]
        public int Rate
        {
            get { return rate; }
            // Bounds are inclusive: 0 and 100 are stored, while 101 or -1 throw and leave the
            // previous rate unchanged. A new Discount starts at 0 because the field has no
            // initializer.
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new InvalidOperationException("Rate value must be a number between 0 and 100.");
                }
                rate = value;
            }
        }

        [EntityField("Description", ColumnType.String, true)]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
