using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>
    /// A filter condition of a script SQL task: the column Name compared with the value of the
    /// Value task, joined to the next condition by Condition.
    /// </summary>
    /// <example>
    /// <Criteria Name="Buyer_ID" Comparison="Greater"><Value>10</Value></Criteria>
    /// </example>
    public class Criteria : ValueBasedTask
    {
        private string name;
        private CompareOperation comparison = CompareOperation.Equal;
        private BooleanOperation condition = BooleanOperation.And;

        /// <summary>
        /// Initializes a new instance of the <see cref="Criteria"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public Criteria(Project project)
            : base("Criteria", project)
        { }

        /// <summary>
        /// Gets or sets the name of the column compared.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the comparison operation.
        /// </summary>
        public CompareOperation Comparison
        {
            get { return comparison; }
            set { comparison = value; }
        }

        /// <summary>
        /// Gets or sets the condition that joins this criteria to the next one.
        /// </summary>
        public BooleanOperation Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Name", name);
            if (comparison != CompareOperation.Equal || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
                writer.WriteAttributeString("Comparison", comparison.ToString());
            if (condition != BooleanOperation.And || (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
                writer.WriteAttributeString("Condition", condition.ToString());
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            name = xmlNavigator.GetAttribute("Name", "");

            string value = xmlNavigator.GetAttribute("Comparison", "");
            comparison = string.IsNullOrEmpty(value) ? CompareOperation.Equal : (CompareOperation)Enum.Parse(typeof(CompareOperation), value);

            value = xmlNavigator.GetAttribute("Condition", "");
            condition = string.IsNullOrEmpty(value) ? BooleanOperation.And : (BooleanOperation)Enum.Parse(typeof(BooleanOperation), value);
        }
    }
}
