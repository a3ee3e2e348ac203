/*
 * Turns a DataTable held in a scope variable into XML. It resolves the table, optionally re-sorts
 * it, and builds one column mapping per table column. It then hands a data reader over the rows to
 * ColumnMapping.ExecuteMapping, together with the template path, target container, child tasks and
 * variable prefix inherited from TableBasedTask. When a template node is given, each mapping takes
 * the template child element whose name matches the column name; otherwise the mapping's Node
 * stays null.
 */
using System.Data;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// Browse a data-table and create xml document for it.
    /// </summary>
    public class BrowseTableTask : TableBasedTask {
        private string name;
        private string sortExpression;

        public BrowseTableTask(Project project)
            : base(project, "BrowseTable") {
        }
        /// <summary>
        /// Gets or sets data table variable name.
        /// </summary>
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets sort expression.
        /// </summary>
        public string SortExpression {
            get { return sortExpression; }
            set { sortExpression = value; }
        }


        protected override object Execute(Scope scope) {
            if (scope == null) {
                throw new System.ArgumentNullException("scope");
            }
            // A bare name such as Orders is wrapped as $(Orders) so FinalValue resolves it as a
            // variable. A name that already starts with $ is passed through unchanged.
            string nameCheck = name;
            if (!name.StartsWith("$")) {
                nameCheck = "$(" + name + ")";
            }
            DataTable table = scope.FinalValue(nameCheck) as DataTable;
            if (table == null) {
                throw new System.ArgumentException("Data table could not be found");
            }

            // Setting DefaultView.Sort changes the source table's default view. ToTable then
            // copies the sorted rows into a new table, which is used from here on.
            if (!string.IsNullOrEmpty(sortExpression)) {
                table.DefaultView.Sort = sortExpression;
                table = table.DefaultView.ToTable();
            }
            ColumnCollection<ColumnMapping> columns = new ColumnCollection<ColumnMapping>(this.Project, "columnsToMap");

            // read on a template this time
            XPathNodeIterator rowNodesCheck = null;
            // TemplatePath and Into are themselves resolved through FinalValue, so they may
            // contain variables. An empty value becomes an empty string passed on to
            // ExecuteMapping.
            string templateNode = string.IsNullOrEmpty(TemplatePath) ? "" : scope.FinalValue(TemplatePath).ToString();
            if (!string.IsNullOrEmpty(templateNode)) {
                XPathNavigator rowTemplateCheck = scope.DataNode.SelectSingleNode(templateNode);
                if (rowTemplateCheck == null) {
                    throw new System.ArgumentException("Template node could not be found");
                }
                // Only element children of the template node are candidates for column matching.
                rowNodesCheck = rowTemplateCheck.SelectChildren(XPathNodeType.Element);
            }

            // automatically add all columns and inherit node name if possible based on column name
            foreach (DataColumn column in table.Columns) {
                ColumnMapping columnMapping = new ColumnMapping(this.Project);
                columnMapping.Name = column.ColumnName;
                columnMapping.Node = null;
                // find in template if available
                if (rowNodesCheck != null) {
                    foreach (XPathNavigator rowNodes in rowNodesCheck) {
                        // Matching ignores case, but the template's own spelling is kept. For
                        // example, column CUSTOMERID against element CustomerId maps to node
                        // CustomerId.
                        if (rowNodes.Name.Equals(columnMapping.Name, System.StringComparison.InvariantCultureIgnoreCase)) {
                            columnMapping.Node = rowNodes.Name;
                            break;
                        }
                    }
                }
                columns.Add(columnMapping);
            }

            // now transform it
            string treeContainer = string.IsNullOrEmpty(Into) ? "" : scope.FinalValue(Into).ToString();
            ColumnMapping.ExecuteMapping(scope, templateNode, treeContainer, columns, Tasks, table.CreateDataReader(), this.VariableNamingPrefix, null);
            return null;
        }

        #region Xml Serialization
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("SortExpression", sortExpression);
            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator) {
            name = xmlNavigator.GetAttribute("Name", "");
            sortExpression = xmlNavigator.GetAttribute("SortExpression", "");
            base.XmlParseCore(xmlNavigator);
        }
        #endregion
    }
}
