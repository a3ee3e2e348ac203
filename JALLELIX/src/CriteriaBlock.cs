using System;
using System.Xml;
using System.Xml.XPath;
using JALLELIX.Xml;

namespace JALLELIX
{
    /// <summary>
    /// Summary description for CriteriaBlock.
    /// </summary>
    [Serializable]
    public class CriteriaBlock : IXmlSerializable
    {
        #region Constructors and Destructors
        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="xmlNodeName"></param>
        public CriteriaBlock(string xmlNodeName)
        {
            // The name given here is the element name used when writing, until XmlParse replaces
            // it with the name of the element it reads.
            this.xmlNodeName = xmlNodeName;
        }
        #endregion

        #region Serializable Properties
        /// <summary>
        /// Condition to combine this criteria by other one.
        /// This will be ignored if this block is not in array.
        /// </summary>
        private BooleanOperation condition = BooleanOperation.And;
        /// <summary>
        /// Condition to combine this criteria by other one.
        /// This will be ignored if this block is not in array.
        /// </summary>
        public BooleanOperation Condition
        {
            get
            {
                return condition;
            }
            set
            {
                condition = value;
            }
        }

        private const string ConditionXmlNodeName = "Condition";
        #endregion

        #region Serializable Property Criteria
        private CriteriaCollection criteria;
        /// <summary>
        /// Return criteria.
        /// </summary>
        public CriteriaCollection Criteria
        {
            get
            {
                // Created on first access, so reading Criteria on an empty block creates an empty
                // collection; use HasCriteria to test without allocating.
                if ( criteria == null )
                    criteria = new CriteriaCollection();

                return criteria;
            }
        }
        /// <summary>
        /// Checks whether there's any criteria.
        /// </summary>
        public bool HasCriteria 
        {
            get
            {
                // Checks the field rather than the property so that asking never creates the
                // collection.
                return criteria != null && criteria.Count > 0;
            }
        }
        private const string CriteriaXmlNodeName = "Criteria";
        #endregion

        #region Procedures
        /// <summary>
        /// Shorthand to add new criteria.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Criteria Add(string name, object value)
        {
            return Criteria.Add(name, value);
        }
        /// <summary>
        /// Shorthand to add new criteria.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public Criteria Add(string name, object value, CompareOperation comparison)
        {
            return Criteria.Add(name, value, comparison);
        }
        /// <summary>
        /// Adds a custom criteria.
        /// </summary>
        /// <param name="criteria"></param>
        public void Add(Criteria criteria)
        {
            if ( criteria == null )
                throw new ArgumentNullException("criteria");

            Criteria.Add(criteria);
        }
        #endregion

        #region Serializable Property Blocks
        private CriteriaBlockCollection blocks;
        /// <summary>
        /// Return sub blocks.
        /// </summary>
        public CriteriaBlockCollection Blocks
        {
            get
            {
                // Created on first access with the element name "CriteriaBlocks", which is also
                // the name XmlParse matches when reading.
                if ( blocks == null )
                    blocks = new CriteriaBlockCollection(BlocksXmlNodeName);

                return blocks;
            }
        }
        /// <summary>
        /// Checks whether there's any criteria block.
        /// </summary>
        public bool HasBlocks 
        {
            get
            {
                // Reads the field so that testing for sub blocks never creates the collection.
                return blocks != null && blocks.Count > 0;
            }
        }

        private const string BlocksXmlNodeName = "CriteriaBlocks";
        #endregion

        #region IXmlSerializable Implementation
        /// <summary>
        /// Xml node name.
        /// </summary>
        public string XmlNodeName
        {
            get
            {
                return xmlNodeName;
            }
            set
            {
                xmlNodeName = value;
            }
        }

        void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator)
        {
            if ( xmlNavigator == null )
                throw new ArgumentNullException("xmlNavigator");
            // The element name is taken from the XML, so a block written back keeps the name it
            // was read with.
            xmlNodeName = xmlNavigator.LocalName;

            // A missing or empty attribute leaves the current condition unchanged rather than
            // resetting it to And; an unknown name makes Enum.Parse throw.
            string conditionValue = xmlNavigator.GetAttribute(ConditionXmlNodeName, "");
            if ( !string.IsNullOrEmpty (conditionValue) ) 
                condition = (BooleanOperation)Enum.Parse(typeof(BooleanOperation), conditionValue);
            
            // Both collections are dropped before the children are read, so parsing replaces the
            // content and the lazy getters recreate only the collections present in the XML.
            blocks = null;
            criteria = null;

            //
            // Scan for children
            //
            var children = xmlNavigator.SelectChildren(XPathNodeType.Element);
            foreach(XPathNavigator navigator in children) {
                // Child elements with any other name are skipped.
                switch(navigator.LocalName)
                {
                case CriteriaXmlNodeName: 
                        this.Criteria.XmlParse(navigator);
                    break;
                case BlocksXmlNodeName: 
                        this.Blocks.XmlParse(navigator); 
                    break;
                }
            }

        }

        void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if ( writer == null )
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(xmlNodeName);
            // The condition is always written, even when it is the default And, and the attribute
            // name is the same one XmlParse reads.
            writer.WriteAttributeString(ConditionXmlNodeName, condition.ToString());
            // Fields are checked rather than properties, so writing never creates empty
            // collections and a block with none writes no child elements.
            if ( criteria != null )
                criteria.XmlCompile(writer, options);
            if ( blocks != null )
                blocks.XmlCompile(writer, options);

            writer.WriteEndElement();
        }
        #endregion

        #region Misc
        private string xmlNodeName;
        #endregion
    }
}
