/*
 * Adds a conversion target and a culture name to the XPath aggregation tasks, for derived tasks
 * that convert node values before they compare them. Both are read from and written to Target and
 * Culture attributes beside the inherited expression.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
    /// Base class for typed aggregate tasks.
	/// </summary>
	public abstract class TypedAggregationTask : AggregationTask
	{
		private ConversionTarget target;
		/// <summary>
		/// Empty means no culture was given; XmlParseCore sets it to empty when the attribute is
		/// absent, because GetAttribute then returns an empty string.
		/// </summary>
		private string culture = string.Empty;

        protected TypedAggregationTask(string xmlNodeName)
            : base(xmlNodeName)
        {
        }

        public ConversionTarget Target
        {
            get { return this.target; }
            set { this.target = value; }
        }

        public string Culture
        {
            get { return this.culture; }
            set { this.culture = value; }
        }


        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
            this.culture = xmlNavigator.GetAttribute("Culture", "");

            string target = xmlNavigator.GetAttribute("Target", "");
            if (!string.IsNullOrEmpty(target))
            {
                // Unlike the Part parsers, this one ignores case, so any casing of a member name
                // matches.
                this.Target = (ConversionTarget)Enum.Parse(typeof(ConversionTarget), target, true);
            }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            base.XmlCompileCore(writer, options);
            writer.WriteAttributeString("Target", this.target.ToString());
            writer.WriteAttributeString("Culture", this.culture);
        }
    }
}
