using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// Represents a column node in EBN xml
    /// </summary>
    /// <example>
    /// <Column Name="Buyer_ID"/>
    /// </example>
    public class Column : ValueBasedTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public Column(Project project)
            : base("Column", project)
        { }
        
        /// <summary>
        /// Gets or sets the name of the column
        /// </summary>
        /// <value>The name of the column.</value>
        private string name;
        /// <summary>
        /// The summary placed above the field describes this property.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Name", name);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            name = xmlNavigator.GetAttribute("Name", "");
        }
    }

    /// <summary>
    /// Represents a collection where the item type is a type of column
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ColumnCollection<T> : XmlCollection<T>
        where T : Column
    {

        private Project project;

        public ColumnCollection(Project project, string xmlNodeName)
            : base(xmlNodeName)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            this.project = project;
        }

        /// <summary>
        /// Every child is built through T's constructor taking a Project. A T without that
        /// constructor makes Activator throw at parse time, not at compile time.
        /// </summary>
        protected override T CreateChildInstance(XPathNavigator xmlNavigator, ref bool dismissParsing)
        {
            return Activator.CreateInstance(typeof(T), project) as T;
        }
    }
}
