/*
 * Collection of CriteriaBlock items that builds each parsed child with the project it was given,
 * so every block shares that project.
 */
using System;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    public class CriteriaBlockCollection : XmlCollection<CriteriaBlock>
    {
        private Project project;

        /// <summary>
        /// The node name handed to the base is always "Criteria"; the xmlNodeName argument is not
        /// passed on.
        /// </summary>
        public CriteriaBlockCollection(Project project, string xmlNodeName) : base("Criteria")
        {
            if (project == null)
                throw new ArgumentNullException("project");

            this.project = project;
        }

        protected override CriteriaBlock CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            // The navigator and dismissParsing are not used, so every child element yields a new
            // block.
            return new CriteriaBlock(project);
        }

    }
}
