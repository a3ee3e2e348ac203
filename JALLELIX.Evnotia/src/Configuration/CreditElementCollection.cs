/*
 * A configuration collection of <credit> elements, each read as a CreditElement and keyed by its
 * operation type.
 */
using System.Configuration;

namespace JALLELIX.Evnotia.Configuration
{
    /// <summary>
    /// CreditElement koleksiyonu
    /// </summary>
    public class CreditElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new CreditElement();
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "credit"; }
        }

        /// <summary>
        /// Credit elements with the same Operation share one key, and an element without an
        /// operation attribute keys as None.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((CreditElement)element).Operation;
        }
    }
}
