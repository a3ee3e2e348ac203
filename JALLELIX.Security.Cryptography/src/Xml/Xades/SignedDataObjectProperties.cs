using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades
{
    /// <summary>
    /// Represents an SignedDataObjectProperties an XML Digital Signature
    /// </summary>
    public class SignedDataObjectProperties : XmlBoundClass
    {
        /// <summary>
        /// The lists are created with the object and the getters return them directly, so callers
        /// add items in place. The lists are never null.
        /// </summary>
        private List<CommitmentTypeIndication> commitmentTypeIndications = new List<CommitmentTypeIndication>();
        private List<TimeStamp> allDataObjectsTimeStamp = new List<TimeStamp>();
        private List<TimeStamp> individualDataObjectsTimeStamp = new List<TimeStamp>();
        private List<DataObjectFormat> dataObjectFormats = new List<DataObjectFormat>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedDataObjectProperties"/> class.
        /// </summary>
        /// <param name="ownerDocument">The parent XML document.</param>
        public SignedDataObjectProperties( XmlDocument ownerDocument ) : base( ownerDocument, "SignedDataObjectProperties", XadesSignedXml.XadesNamespace1_3_2 )
        {
            // The registration pairs each element name with its list, which the base class fills
            // and reads. These names must match the ones tested in CreateChild.
            RegisterList("DataObjectFormat", this.dataObjectFormats);
            RegisterList("CommitmentTypeIndication", this.commitmentTypeIndications);
            RegisterList("AllDataObjectsTimeStamp", this.allDataObjectsTimeStamp);
            RegisterList("IndividualDataObjectsTimeStamp", this.individualDataObjectsTimeStamp);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public override bool IsEmpty()
        {
            // Any one list with at least one entry makes the object non-empty. The null checks
            // always pass, because the lists are created at construction and never reassigned.
            if (dataObjectFormats != null && dataObjectFormats.Count > 0)
            {
                return false;
            }
            if (commitmentTypeIndications != null && commitmentTypeIndications.Count > 0)
            {
                return false;
            }
            if (allDataObjectsTimeStamp != null && allDataObjectsTimeStamp.Count > 0)
            {
                return false;
            }
            if (individualDataObjectsTimeStamp != null && individualDataObjectsTimeStamp.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the child class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The child bound to the element.</returns>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            // Both time-stamp element names create TimeStamp objects that keep the element's local
            // name, so the All and Individual entries stay apart.
            if (element.LocalName == "DataObjectFormat")
            {
                return new DataObjectFormat(OwnerDocument);
            }
            if (element.LocalName == "CommitmentTypeIndication")
            {
                return new CommitmentTypeIndication(OwnerDocument);
            }
            if (element.LocalName == "AllDataObjectsTimeStamp")
            {
                return new TimeStamp(OwnerDocument, element.LocalName);
            }
            if (element.LocalName == "IndividualDataObjectsTimeStamp")
            {
                return new TimeStamp(OwnerDocument, element.LocalName);
            }
            // Names not listed above are left to the base class.
            return base.CreateChild(element);
        }

        /// <summary>
        /// Gets the commitment type indications.
        /// </summary>
        /// <value>The commitment type indications.</value>
        public IList<CommitmentTypeIndication> CommitmentTypeIndications
        {
            get { return commitmentTypeIndications; }
        }

        /// <summary>
        /// Gets all the data objects timestamps.
        /// </summary>
        /// <value>All the data objects timestamps.</value>
        public IList<TimeStamp> AllDataObjects
        {
            // The property is named AllDataObjects but returns the AllDataObjectsTimeStamp list.
            get { return allDataObjectsTimeStamp; }
        }

        /// <summary>
        /// Gets the individual data object properties.
        /// </summary>
        /// <value>The individual data object properties.</value>
        public IList<TimeStamp> IndividualDataObjectsTimeStamp
        {
            get { return individualDataObjectsTimeStamp; }
        }

        /// <summary>
        /// Gets the data object format.
        /// </summary>
        /// <value>The data object format.</value>
        public IList<DataObjectFormat> DataObjectFormats
        {
            get { return dataObjectFormats; }
        }
    }
}
