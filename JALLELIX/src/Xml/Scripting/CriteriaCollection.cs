/*
 * Collection of Criteria items whose node name comes from the caller and whose parsed children
 * each receive the project it was given.
 */
using System;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    public class CriteriaCollection : XmlCollection<Criteria>
    {

        private Project project;

        public CriteriaCollection(Project project, string xmlNodeName)
            : base(xmlNodeName)
        { 
            if (project == null)
                throw new ArgumentNullException("project");

            this.project = project;
        }

        /// <summary>
        /// A new Criteria is made for each child element regardless of its content; dismissParsing
        /// is left unchanged.
        /// </summary>
        protected override Criteria CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return new Criteria(project);
        }
    }
}
