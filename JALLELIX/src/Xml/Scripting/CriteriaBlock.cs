using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// A group of script criteria, joined to the next block by Condition.
    /// </summary>
    public class CriteriaBlock : IXmlSerializable
    {
        private Project project;
        private BooleanOperation condition = BooleanOperation.And;
        private CriteriaCollection criteria;

        /// <summary>
        /// Initializes a new instance of the <see cref="CriteriaBlock"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public CriteriaBlock(Project project)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            this.project = project;
        }

        /// <summary>
        /// Gets or sets the condition that joins this block to the next one.
        /// </summary>
        public BooleanOperation Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        /// <summary>
        /// Gets the criteria of the block.
        /// </summary>
        public CriteriaCollection Criteria
        {
            get
            {
                if (criteria == null)
                    criteria = new CriteriaCollection(project, "Block");

                return criteria;
            }
        }

        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            string value = xmlNavigator.GetAttribute("Condition", "");
            condition = string.IsNullOrEmpty(value) ? BooleanOperation.And : (BooleanOperation)Enum.Parse(typeof(BooleanOperation), value);
            Criteria.XmlParse(xmlNavigator);
        }

        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement(Criteria.XmlNodeName);
            if (condition != BooleanOperation.And || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
                writer.WriteAttributeString("Condition", condition.ToString());
            foreach (Criteria item in Criteria)
                item.XmlCompile(writer, options);
            writer.WriteEndElement();
        }
    }
}
