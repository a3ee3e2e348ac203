/*
 * Describes one SAP table by Name and, for input, by a Node expression that selects the XML rows
 * to send; BAPITask matches it to the function's tables by Name. For output, Execute(sapTable,
 * scope) wraps the SAP table in a SAPTableReader and passes it to ColumnMapping.ExecuteMapping,
 * together with the inherited template path, target, columns and child tasks. The scope-only
 * Execute does nothing and returns null, so the structure acts only when BAPITask supplies a
 * table.
 */
using System.Xml.XPath;
using System.Xml;

namespace JALLELIX.Xml.Scripting.Tasks.SAP
{
    public class SAPStructure : TableBasedTask
    {
        string node;
        string name;

        public SAPStructure(Project project)
            : base(project, "Table")
        {
        }

        public string Node
        {
            get { return node; }
            set { node = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal void Execute(object sapTable, Scope scope)
        {
            SAPTableReader dataReader = new SAPTableReader(sapTable);
            ColumnMapping.ExecuteMapping(scope, this.TemplatePath, this.Into, this.Columns, Tasks, dataReader);
        }

        protected override object Execute(Scope scope)
        {
            return null;
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // Name and Node are written before the base content, and XmlParseCore reads them back
            // before the base in the same way.
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Node", node);
            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.name = xmlNavigator.GetAttribute("Name", "");
            this.node = xmlNavigator.GetAttribute("Node", "");
            base.XmlParseCore(xmlNavigator);
        }
    }
}
