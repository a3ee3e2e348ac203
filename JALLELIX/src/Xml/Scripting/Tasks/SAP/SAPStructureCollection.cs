/*
 * Holds SAPStructure items bound to one project, serialized under the element name given to the
 * constructor. Parsing turns each child element into a structure through CreateChildInstance, and
 * Add builds a named structure and appends it.
 */
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.SAP
{
    public class SAPStructureCollection : XmlCollection<SAPStructure>
    {
        Project project;

        public SAPStructureCollection(Project project, string xmlNodeName)
            :base(xmlNodeName)
        {
            this.project = project;
        }

        /// <summary>
        /// Every child element becomes a SAPStructure bound to the project, whatever its element
        /// name.
        /// </summary>
        protected override SAPStructure CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return new SAPStructure(project);
        }

        public SAPStructure Add(string name)
        {
            // The structure is added and then returned, so the caller fills its columns on the
            // instance already held by the collection.
            SAPStructure structure = new SAPStructure(project)
            {
                Name = name,
            };
            base.Add(structure);
            return structure;
        }
    }
}
