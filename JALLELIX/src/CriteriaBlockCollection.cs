/*
 * Holds a list of CriteriaBlock objects that serialize under one XML element name. Each new block,
 * whether added in code or created while parsing, gets the element name "CriteriaBlock".
 */
using System;
using System.Xml.XPath;
using JALLELIX.Xml;

namespace JALLELIX
{
    /// <summary>
    /// Summary description for CriteriaBlockCollection.
    /// </summary>
    [Serializable]
    public class CriteriaBlockCollection : XmlCollection<CriteriaBlock>
    {
        #region constructors and destructors  
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="xmlNodeName"></param>
        public CriteriaBlockCollection(string xmlNodeName) : 
            base(xmlNodeName)
        {
        }
        #endregion

        #region procedures
        /// <summary>
        /// Adds a new block.
        /// </summary>
        /// <returns></returns>
        public CriteriaBlock Add()
        {
            CriteriaBlock block = new CriteriaBlock(CriteriaBlockXmlNodeName);
            base.Add(block);
            return block;
        }

        /// <summary>
        /// The navigator is not read here. The block starts with the "CriteriaBlock" name, which
        /// its own XmlParse replaces with the parsed element's local name.
        /// </summary>
        protected override CriteriaBlock CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return new CriteriaBlock(CriteriaBlockXmlNodeName);
        }

        const string CriteriaBlockXmlNodeName = "CriteriaBlock";
        #endregion
    }
}
