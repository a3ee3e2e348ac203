using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using JALLELIX.Xml;

namespace JALLELIX
{
    /// <summary>
    /// Summary description for Criteria.
    /// </summary>
    [Serializable]
    public sealed class Criteria : IXmlSerializable
    {
        #region Constructors and Destructors

        public Criteria()
        {
            comparison = CompareOperation.Equal;
            condition = BooleanOperation.And;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="name"></param>
        public Criteria(string name) : this()
        {
            this.name = name;
        }
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public Criteria(string name, object value) : this(name)
        {
            this.value = value;
        }
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="info"></param>
        public Criteria(CriteriaInfo info) : this()
        {
            criteriaInfo = info;
        }
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        public Criteria(CriteriaInfo info, object value) : this(info)
        {
            this.value = value;
        }
        #endregion
        #region Serializable Properties

        /// <summary>
        /// Name of the condition.
        /// </summary>
        private string name;

        /// <summary>
        /// Name of the condition.
        /// </summary>
        public string Name
        {
            get
            {
                // When an info object is set, its name takes precedence over the stored name.
                if ( criteriaInfo != null ) 
                    return criteriaInfo.Name;
                return name;
            }
        }

        private object value;
        /// <summary>
        /// Value of the condition.  The value's type must match the 
        /// property it's going to be compare against.
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Advanced criteria.
        /// </summary>
        private CriteriaInfo criteriaInfo;

        /// <summary>
        /// Advanced criteria.
        /// </summary>
        public CriteriaInfo Info
        {
            get
            {
                return criteriaInfo;
            }
        }

        private CompareOperation comparison;
        /// <summary>
        /// Operation to be used in comparison.
        /// </summary>
        public CompareOperation Comparison
        {
            get
            {
                return comparison;
            }
            set
            {
                comparison = value;
            }
        }

        /// <summary>
        /// Condition to combine this criteria by other one.
        /// This will be ignored if this is the last block to be 
        /// processed in the chain.
        /// </summary>
        private BooleanOperation condition;
        /// <summary>
        /// Condition to combine this criteria by other one.
        /// This will be ignored if this is the last block to be 
        /// processed in the chain.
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
        
        #endregion

        #region IXmlSerializable Implementation

        private string xmlNodeName = "Criteria";
    	/// <summary>
    	/// XML node name.
    	/// </summary>
        public string XmlNodeName
        {
            get
            {
                return xmlNodeName;
            }
        }

        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if ( writer == null ) 
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(xmlNodeName);

            // The stored name field is written here, not the Name property. After parsing,
            // XmlParse copies the info name into this field, so both agree.
            writer.WriteAttributeString("Name", name);
            // Defaults are left out of the XML; XmlParse restores Equal and And when the
            // attributes are missing, so a round trip gives back the same values.
            if ( comparison != CompareOperation.Equal ) 
                writer.WriteAttributeString("Comparison", Comparison.ToString());
            if ( condition != BooleanOperation.And ) 
                writer.WriteAttributeString("Condition", Condition.ToString());

            if ( value != null  ) {                
                writer.WriteStartElement("Value");
                // The type name is written next to the text so XmlParse can convert the value
                // back. Both sides use the invariant culture, so numbers and dates read the same
                // on any machine.
                writer.WriteAttributeString("Type", TypeHelper.GetSimpleType(value.GetType()));
                writer.WriteCData(TypeHelper.ToString(value, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }

            if ( criteriaInfo != null )
                criteriaInfo.XmlCompile(writer, options);

            writer.WriteEndElement();
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if ( xmlNavigator == null ) 
                throw new ArgumentNullException("xmlNavigator");

            name = xmlNavigator.GetAttribute("Name", "");

            var comparisonValue = xmlNavigator.GetAttribute("Comparison", "");
            if ( !string.IsNullOrEmpty(comparisonValue)) {
                comparison = (CompareOperation)Enum.Parse(typeof(CompareOperation), comparisonValue);
            } else 
                comparison = CompareOperation.Equal;


            // Unlike Comparison, this attribute is looked up in the element's own namespace URI
            // rather than in no namespace.
            var conditionValue = xmlNavigator.GetAttribute("Condition", xmlNavigator.NamespaceURI);
            if ( !string.IsNullOrEmpty(conditionValue)) {
                condition = (BooleanOperation)Enum.Parse(typeof(BooleanOperation), conditionValue);
            } else 
                condition = BooleanOperation.And;

            // Any earlier info is cleared before the children are read, so it is kept only if the
            // XML contains an info element.
            criteriaInfo = null;

            CriteriaInfo subcriteria = new CriteriaInfo();

            var children = xmlNavigator.SelectChildren(XPathNodeType.Element);
            foreach(XPathNavigator navigator in children) {
                switch(navigator.LocalName)
                {
                    case "Value": {
                        // Resolves the written type name, then parses the text with the invariant
                        // culture that XmlCompile used when writing.
                        var type = TypeHelper.GetType(navigator.GetAttribute("Type", ""), true);
                        value = TypeHelper.Parse(navigator.Value, type, CultureInfo.InvariantCulture);
                    }
                    break;
                    default:
                        // The first element whose name matches the info node name is taken as the
                        // info object, and its name becomes this criteria's name.
                        if ( navigator.LocalName == subcriteria.XmlNodeName ) {
                            subcriteria.XmlParse(navigator);
                            this.name = subcriteria.Name;
                            this.criteriaInfo = subcriteria;
                            // Parsing stops at the info element, so any elements after it are
                            // ignored. A Value element placed after it is never read.
                            return;
                        }
                    break;
                }
            }
        }
        #endregion
    }
}
