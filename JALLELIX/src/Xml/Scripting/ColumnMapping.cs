using System;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// Maps a result column (Name) to a child node (Node) of a row template.
    /// </summary>
    /// <example>
    /// <Column Name="Buyer_ID" Node="BuyerId"/>
    /// </example>
    public class ColumnMapping : Column
    {
        private string node;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnMapping"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public ColumnMapping(Project project)
            : base(project)
        { }

        /// <summary>
        /// Gets or sets the name of the template child that receives the column value; when empty
        /// the column name is used.
        /// </summary>
        public string Node
        {
            get { return node; }
            set { node = value; }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            base.XmlCompileCore(writer, options);
            writer.WriteAttributeString("Node", node);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            node = xmlNavigator.GetAttribute("Node", "");
        }

        /// <summary>
        /// Maps each row of <paramref name="reader"/>, with no variable prefix.
        /// </summary>
        public static void ExecuteMapping(Scope scope, string templatePath, string into, ColumnCollection<ColumnMapping> columns, TaskCollection tasks, IDataReader reader)
        {
            ExecuteMapping(scope, templatePath, into, columns, tasks, reader, null, null);
        }

        /// <summary>
        /// For each row of <paramref name="reader"/>: the mapped columns (all columns when none are
        /// mapped) become variables "$(prefix+column)" and, when a template is given, the text of
        /// the template's children; the tasks then run in a scope on the template, and a copy of
        /// the filled template is appended to <paramref name="into"/>. The template is restored
        /// after each row.
        /// </summary>
        /// <param name="state">Not used; callers pass null.</param>
        public static void ExecuteMapping(Scope scope, string templatePath, string into, ColumnCollection<ColumnMapping> columns, TaskCollection tasks, IDataReader reader, string variableNamingPrefix, object state)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");
            if (reader == null)
                throw new ArgumentNullException("reader");

            XPathNavigator template = null;
            XPathNavigator intoNode = null;
            string templateXml = null;

            if (!string.IsNullOrEmpty(templatePath))
            {
                template = scope.DataNode.SelectSingleNode(templatePath, scope.NamespaceManager);
                if (template == null)
                    throw new ScriptingException(string.Format(CultureInfo.InvariantCulture, "Evaluated xpath expression ({0}) returns null.", templatePath));

                templateXml = template.OuterXml;

                if (!string.IsNullOrEmpty(into))
                {
                    intoNode = scope.DataNode.SelectSingleNode(into, scope.NamespaceManager);
                    if (intoNode == null)
                        throw new ScriptingException(string.Format(CultureInfo.InvariantCulture, "Evaluated xpath expression ({0}) returns null.", into));
                }
            }

            string prefix = variableNamingPrefix ?? string.Empty;

            while (reader.Read())
            {
                Scope rowScope = template != null ? scope.Clone(template) : scope.Clone();

                if (columns != null && columns.Count > 0)
                {
                    foreach (ColumnMapping column in columns)
                    {
                        object value = reader[column.Name];
                        SetValue(rowScope, template, prefix, column.Name, string.IsNullOrEmpty(column.Node) ? column.Name : column.Node, value);
                    }
                }
                else
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        SetValue(rowScope, template, prefix, name, name, reader.GetValue(i));
                    }
                }

                if (tasks != null)
                    tasks.Run(rowScope);

                if (template != null && intoNode != null)
                {
                    intoNode.AppendChild(template);
                    template.OuterXml = templateXml;
                }
            }
        }

        private static void SetValue(Scope scope, XPathNavigator template, string prefix, string name, string nodeName, object value)
        {
            if (value == DBNull.Value)
                value = null;

            scope.Variables["$(" + prefix + name + ")"] = value;

            if (template == null)
                return;

            string text = value is byte[] ? Convert.ToBase64String((byte[])value) : TypeHelper.ToString(value, CultureInfo.InvariantCulture);
            XPathNavigator child = null;
            foreach (XPathNavigator candidate in template.SelectChildren(XPathNodeType.Element))
            {
                if (candidate.LocalName == nodeName)
                {
                    child = candidate;
                    break;
                }
            }

            if (child == null)
            {
                template.AppendChildElement(null, nodeName, null, text ?? string.Empty);
            }
            else
            {
                child.SetValue(text ?? string.Empty);
            }
        }
    }
}
