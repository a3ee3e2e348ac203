/*
 * Applies edits described in XML rows to a DataTable held in the variable named by Name. Each row
 * is selected by DataPath, or by TemplateNode under the DataPath node, and carries an id under
 * RowId and a state attribute. Added rows become new DataRows, Modified rows are copied onto the
 * first matching row, and Deleted rows delete the first match. Column mappings translate XML
 * element names to column names; with MapAllColumns, an unmapped element name is tried as a column
 * name itself. For each row, the Perform tasks run on a cloned scope with $(RowId), $(State) and
 * $(DataRow) set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    public class EditTableTask : ITask, IXmlSerializable {
        private Project project;
        private string name;
        private string dataPath;
        private string rowId;
        private string templateNode;
        private bool mapAllColumns;
        /// <summary>
        /// Created lazily by the Columns getter, so it stays null until read or parsed. XmlCompile
        /// writes it only when non-null or for a Complete serialization.
        /// </summary>
        private ColumnCollection<ColumnMapping> columns;
        /// <summary>
        /// Created lazily by the Tasks getter. Execute runs the tasks only when this field is
        /// non-null.
        /// </summary>
        private TaskCollection tasks;

        public EditTableTask(Project project) {
            if (project == null) {
                throw new ArgumentNullException("project");
            }
            this.project = project;
        }
        /// <summary>
        /// Gets or sets data table variable name
        /// </summary>
        [VariableSpec]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets XPath for data path. (eg. TestResults/Result)
        /// </summary>
        public string DataPath {
            get { return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>
        /// Gets or sets relative XPath for row id column. (eg. Id)
        /// </summary>
        public string RowId {
            get { return rowId; }
            set { rowId = value; }
        }

        /// <summary>
        /// Gets or sets relative (to Data node) XPath for row template node. (eg. Result)
        /// </summary>
        public string TemplateNode {
            get { return templateNode; }
            set { templateNode = value; }
        }

        /// <summary>
        /// Gets or sets map all columns. If this value is set to true and 
        /// there are not defined column mappings that have same node name then
        /// task automatically inherits column name as column mapping node name
        /// </summary>
        public bool MapAllColumns {
            get { return mapAllColumns; }
            set { mapAllColumns = value; }
        }

        /// <summary>
        /// Gets column mappings
        /// </summary>
        public ColumnCollection<ColumnMapping> Columns {
            get {
                if (columns == null) {
                    columns = new ColumnCollection<ColumnMapping>(project, "Columns");
                }
                return columns;
            }
        }

        /// <summary>
        /// Gets tasks to perform on row
        /// </summary>
        public TaskCollection Tasks {
            get {
                if (tasks == null) {
                    tasks = new TaskCollection("Perform", project);
                }
                return tasks;
            }
        }
        #region ITask Members
        object ITask.Execute(Scope scope) {
            if (scope == null) {
                throw new ArgumentNullException("scope");
            }

            // The table is looked up directly as $(Name) in Variables, not through FinalValue, so
            // Name must be the bare variable name.
            DataTable dataTable = scope.Variables["$(" + name + ")"] as DataTable;
            if (dataTable == null) {
                throw new ArgumentException("Data table could not be found");
            }

            // clone the scope to not disturb it
            Scope clone = null;
            XPathNodeIterator rowNodes = null;
            // With TemplateNode set, DataPath selects one container node; it becomes the clone's
            // data node, and rows are selected relative to it. Without TemplateNode, DataPath
            // itself selects the rows relative to the current data node, and the scope is cloned
            // without a new node.
            if (!string.IsNullOrEmpty(templateNode)) {
                XPathNavigator node = scope.DataNode.SelectSingleNode(dataPath);
                if (node == null) {
                    throw new ArgumentNullException("Node of Data Path could not be found");
                }
                clone = scope.Clone(node);
                rowNodes = node.Select(templateNode);
            }
            else {
                clone = scope.Clone();
                rowNodes = scope.DataNode.Select(dataPath);
            }
            foreach (XPathNavigator row in rowNodes) {
                // The three row variables are reset on every row, so a row without an id or state
                // does not see values left from the previous row.
                clone.Variables["$(RowId)"] = null;
                clone.Variables["$(State)"] = null;
                clone.Variables["$(DataRow)"] = null;
                XPathNavigator idNode = row.SelectSingleNode(rowId);
                if (idNode != null) {
                    clone.Variables["$(RowId)"] = idNode.Value;
                    DataColumn idColumn;
                    // Before its state is examined, the id element must resolve to a table column,
                    // through a mapping or MapAllColumns. Otherwise the row goes to the Perform
                    // tasks with only $(RowId) set. This lookup does not consume the mapping.
                    if (FindTableColumn(this.Columns, false, idNode.Name, dataTable, out idColumn)) {
                        XPathNavigator stateAttribute = row.SelectSingleNode("@state");
                        if (stateAttribute != null) {
                            clone.Variables["$(State)"] = stateAttribute.Value;
                            DataRow existingRow = null;
                            // State values are compared case-sensitively. Any state other than
                            // Added, Modified or Deleted leaves $(DataRow) null.
                            if (stateAttribute.Value == "Added") {
                                existingRow = dataTable.NewRow();
                                MapToDataRow(existingRow, row);
                                dataTable.Rows.Add(existingRow);
                            }
                            else if (stateAttribute.Value == "Modified") {
                                // The id is quoted as a string literal with single quotes doubled
                                // for the Select filter; for example, id O'Neil becomes
                                // Id='O''Neil'. Only the first matching row is edited, and no
                                // match leaves $(DataRow) null.
                                DataRow[] editRows = dataTable.Select(string.Format("{0}='{1}'", idColumn.ColumnName, idNode.Value.Replace("'", "''")));
                                if (editRows.Length > 0) {
                                    existingRow = editRows[0];
                                    MapToDataRow(existingRow, row);
                                }
                            }
                            else if (stateAttribute.Value == "Deleted") {
                                DataRow[] deleteRows = dataTable.Select(string.Format("{0}='{1}'", idColumn.ColumnName, idNode.Value.Replace("'", "''")));
                                if (deleteRows.Length > 0) {
                                    existingRow = deleteRows[0];
                                    // For a row loaded in unchanged state, Delete only marks it
                                    // deleted; it stays in Rows until changes are accepted.
                                    existingRow.Delete();
                                }
                            }
                            clone.Variables["$(DataRow)"] = existingRow;
                        }
                    }
                }

                // Perform tasks run for every selected row, including rows whose id or state could
                // not be used.
                if (tasks != null) {
                    tasks.Run(clone);
                }
            }
            return null;
        }

        private void MapToDataRow(DataRow dataRow, XPathNavigator xmlRow) {
            // A working copy of the mappings is consumed as elements match, so each mapping serves
            // at most one element per row. If an element name repeats, the second element can only
            // match through MapAllColumns.
            List<ColumnMapping> clonedColumns = new List<ColumnMapping>(this.Columns);
            foreach (XPathNavigator col in xmlRow.SelectChildren(XPathNodeType.Element)) {
                DataColumn dataColumn;
                // found it - into data row this time, remove from the list
                if (FindTableColumn(clonedColumns, true, col.Name, dataRow.Table, out dataColumn)) {
                    // An empty element value writes DBNull. Guid columns are built with the Guid
                    // constructor, and other types go through ValueAs with the column's DataType.
                    if (!string.IsNullOrEmpty(col.Value)) {
                        if (dataColumn.DataType == typeof(Guid)) {
                            dataRow[dataColumn.ColumnName] = new Guid(col.Value);
                        }
                        else {
                            dataRow[dataColumn.ColumnName] = col.ValueAs(dataColumn.DataType);
                        }
                    }
                    else {
                        dataRow[dataColumn.ColumnName] = DBNull.Value;
                    }
                }
            }
        }

        private bool FindTableColumn(ICollection<ColumnMapping> columns, bool removeColumn, string node, DataTable data, out DataColumn column) {
            column = null;
            ColumnMapping foundMapping = null;
            foreach (ColumnMapping mapping in columns) {
                // Mappings match on their Node exactly, case-sensitively. A match replaces the
                // lookup name with the mapping's Name.
                if (mapping.Node == node) {
                    foundMapping = mapping;
                    break;
                }
            }
            if (foundMapping != null) {
                node = foundMapping.Name;
                if (removeColumn) {
                    columns.Remove(foundMapping);
                }
            }
            else if (!mapAllColumns) {
                return false;
            }
            // The column is looked up by the name in upper case, then in lower case. For example,
            // element CustomerId is tried as CUSTOMERID, then as customerid. If both return null,
            // the method returns false.
            column = data.Columns[node.ToUpperInvariant()];
            if (column == null) {
                column = data.Columns[node.ToLowerInvariant()];
            }
            return (column != null);
        }
        #endregion

        #region IXmlSerializable Members
        void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
            this.name = xmlNavigator.GetAttribute("Name", "");
            this.dataPath = xmlNavigator.GetAttribute("DataPath", "");
            rowId = xmlNavigator.GetAttribute("RowId", "");
            templateNode = xmlNavigator.GetAttribute("TemplateNode", "");
            // MapAllColumns is set by the attribute's presence alone, whatever its value;
            // XmlCompile writes it with an empty value.
            mapAllColumns = (xmlNavigator.SelectSingleNode("@MapAllColumns") != null);
            // Columns is reset so that a Columns child parses into a fresh collection; without
            // such a child, the field stays null.
            this.columns = null;
            foreach (XPathNavigator child in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
                if (child.LocalName == "Columns") {
                    Columns.XmlParse(child);
                }
                else if (child.LocalName == "Perform") {
                    Tasks.XmlParse(child);
                }
            }
        }

        void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteStartElement("EditTable");
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("DataPath", dataPath);
            writer.WriteAttributeString("RowId", rowId);
            writer.WriteAttributeString("TemplateNode", templateNode);
            if (mapAllColumns) {
                writer.WriteAttributeString("MapAllColumns", "");
            }
            // Columns and Perform children are written only when they were created or the Complete
            // option is set. With Complete, reading the getters creates empty collections to
            // write.
            if (this.columns != null || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete) {
                Columns.XmlCompile(writer, options);
            }
            if (this.tasks != null || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete) {
                Tasks.XmlCompile(writer, options);
            }
            writer.WriteEndElement();
        }
        #endregion
    }
}
