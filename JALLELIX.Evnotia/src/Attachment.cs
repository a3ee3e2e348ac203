/*
 * Entity mapped to the Attachments table that ties one binary blob to a transaction row. ID is the
 * identifier column and TransactionID points at Transaction.ID.
 */
using System;
using JALLELIX.Entity;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps Transaction Attachments like SignedData.
    /// </summary>
    [Entity("Attachments")]
    [Serializable]
    public class Attachment
    {
        private Guid id;
        private Guid transactionId;
        /// <summary>
        /// Mapped to a Binary column. The getter returns the same array reference the setter
        /// stored, so later changes to that array show up in the entity.
        /// </summary>
        private byte[] data;

        [EntityField("ID", ColumnType.Guid)]
        [EntityIdentifier]
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        [EntityField("TransactionID", ColumnType.Guid)]
        [EntityRelation(typeof(Transaction), "ID")]
        public Guid TransactionID
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        [EntityField("Data", ColumnType.Binary)]
        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
