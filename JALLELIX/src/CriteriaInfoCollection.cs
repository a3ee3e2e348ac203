/*
 * Holds CriteriaInfo items under a caller-chosen XML element name; the only behaviour added over
 * its base is building empty CriteriaInfo instances for parsing.
 */
using System;
using System.Xml.XPath;
using JALLELIX.Xml;

namespace JALLELIX
{
    /// <summary>
    /// Summary description for CriteriaInfoCollection.
    /// </summary>
    [Serializable]
    public class CriteriaInfoCollection : XmlCollection<CriteriaInfo>
    {
        #region constructors and destructors  
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="xmlNodeName"></param>
        public CriteriaInfoCollection(string xmlNodeName) : 
            base(xmlNodeName)
        {
        }
        #endregion

        #region procedures
        /// <summary>
        /// The navigator and dismissParsing are left untouched, so each call returns a new default
        /// CriteriaInfo.
        /// </summary>
        protected override CriteriaInfo CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return new CriteriaInfo();
        }
        #endregion
    }
}
