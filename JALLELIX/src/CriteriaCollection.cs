using System;
using System.Collections.Generic;
using System.Xml.XPath;
using JALLELIX.Xml;

namespace JALLELIX
{
    /// <summary>
    /// Summary description for CriteriaCollection
    /// </summary>
    [Serializable]
    public class CriteriaCollection : XmlCollection<Criteria>
    {
        #region constructors and destructors  
        /// <summary>
        /// Class constructor
        /// </summary>
        public CriteriaCollection() : base("Criteria")
        {
        }
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="xmlNodeName"></param>
        public CriteriaCollection(string xmlNodeName) : 
            base(xmlNodeName)
        {
        }
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="xmlNodeName"></param>
        /// <param name="criteria"></param>
        public CriteriaCollection(string xmlNodeName, IEnumerable<Criteria> criteria) : base(xmlNodeName)
        {
            // AddRange throws ArgumentNullException when the criteria sequence is null.
            this.AddRange(criteria);
        }
        #endregion

        #region procedures
        /// <summary>
        /// Shorthand to add new criteria.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Criteria Add(string name, object value)
        {
            // The new criteria uses the defaults from its constructor: comparison Equal and
            // condition And.
            var criteria = new Criteria(name, value);
            Add(criteria);
            return criteria;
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
            var criteria = new Criteria(name, value);
            criteria.Comparison = comparison;
            Add(criteria);
            return criteria;
        }
        /// <summary>
        /// Shorthand to add new criteria.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comparison"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public Criteria Add(string name, object value, CompareOperation comparison, BooleanOperation condition)
        {
            var criteria = new Criteria(name, value);
            criteria.Comparison = comparison;
            criteria.Condition = condition;
            Add(criteria);
            return criteria;
        }
        #endregion
    }
}
