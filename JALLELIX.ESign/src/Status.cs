/*
 * Holds a status made of a StatusType and optional detail text, and converts it to and from XML
 * through the ItemBase serialization hooks. XmlCompileCore writes the type as an integer and
 * writes the detail only when it is non-null. XmlParseCore reads both values back. Both
 * constructors are internal.
 */
using System;
using System.Xml;
using System.Xml.XPath;
 
using JALLELIX.Xml;

namespace JALLELIX.ESign
{
    [Serializable]
    public sealed class Status : ItemBase
    {
        private const string FIELD_TYPE 	= "Type";
        private const string FIELD_DETAIL 	= "Detail";

        private StatusType type;
        private string detail;

        internal Status(string nodeName, string targetNamespace)
            : base(nodeName, targetNamespace)
        {
        }

        internal Status(string nodeName, string targetNamespace,
            StatusType type, string detail)
            : this(nodeName, targetNamespace)
		{
            this.type = type;
            this.detail = detail;
        }

        #region Properties

        public StatusType Type
        {
            get { return this.type; }
        }

        public string Detail
        {
            get { return this.detail; }
        }

        #endregion

        public override string ToString()
        {
            // Only the type name is returned, and Detail is left out.
            return this.type.ToString();
        }

        #region Serialization Functions

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // The enum is written as its underlying integer, so a value of 2 becomes "2".
            // Renumbering StatusType members would change what stored XML means.
            writer.WriteElementString(FIELD_TYPE, ((int) this.type).ToString());
            if (this.detail != null)
            {
                writer.WriteElementString(FIELD_DETAIL, this.detail);
            }
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            int ienum;
            // When this parse reports failure, type keeps its previous value.
            if (this.ParseProperty<int>(xmlNavigator, FIELD_TYPE, out ienum))
            {
                this.type = (StatusType)ienum;
            }
            // Unlike type, detail is always assigned from the parse result.
            this.detail = ParseProperty(xmlNavigator, FIELD_DETAIL);
        }
        #endregion
    }
}
