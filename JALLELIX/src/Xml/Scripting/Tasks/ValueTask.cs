/*
 * Holds a text value that Execute resolves through the scope and converts to the target type under
 * the given culture. When Nullable is set, an empty result yields null instead of being converted.
 * XmlParse reads the Culture, Target, Nullable and IsCDATA attributes and the element text, and
 * XmlCompile writes them back as a Value element. Equality depends on Culture, Target and Text,
 * while the hash uses Text alone.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    [Serializable]
    public class ValueTask : ITask
    {
        private string text;
        private bool nullable;
        private string culture = string.Empty;
        private ConversionTarget target;
        private bool isCDATA;

        public ValueTask()
        {
            // Text starts empty rather than null, so GetHashCode and XmlCompile can work on a new
            // task before Text is set.
            this.text = "";
        }

        [VariableSpec()]
        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public bool Nullable
        {
            get { return this.nullable; }
            set { this.nullable = value; }
        }

        public ConversionTarget Target
        {
            get { return this.target; }
            set { this.target = value; }
        }
        public bool IsCDATA
        {
            get { return this.isCDATA; }
            set { this.isCDATA = value; }
        }

        public string Culture
        {
            get { return this.culture; }
            set { this.culture = value; }
        }

        /// <summary>
        /// Only text is hashed. Equals requires equal Text, so equal tasks always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.text.GetHashCode();
        }
        public object Execute(Scope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");

            object value = scope.FinalValue(this.text);
            // When Nullable is set, a null or empty resolved value skips conversion and yields
            // null. Otherwise the empty value goes on to ConvertValue.
            if (this.Nullable)
            {
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                {
                    return null;
                }
            }
            // An empty Culture is passed to ConvertValue unchanged, as is a Target of None.
            return scope.ConvertValue(value, this.target, this.culture);

        }
        public override bool Equals(object obj)
        {
            ValueTask valueObj = obj as ValueTask;
            return valueObj != null && this.Equals(valueObj);
        }
        /// <summary>
        /// Strings are compared ordinally with !=. Nullable and IsCDATA are not compared, so two
        /// tasks that differ only in those flags are equal.
        /// </summary>
        public bool Equals(ValueTask task)
        {
            if (task == null)
            {
                return false;
            }
            if (Object.ReferenceEquals(this, task))
            {
                return true;
            }
            if (this.Culture != task.Culture)
            {
                return false;
            }
            if (this.Target != task.Target)
            {
                return false;
            }
            if (this.Text != task.Text)
            {
                return false;
            }
            return true;
        }
        public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("Value");

            // Default culture and target are omitted unless Complete serialization is requested.
            // XmlParse restores the same defaults when these attributes are absent.
            if (!string.IsNullOrEmpty(this.culture) ||
                (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
            {
                writer.WriteAttributeString("Culture", this.culture);
            }

            if (this.target != ConversionTarget.None ||
                (options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete)
            {
                writer.WriteAttributeString("Target", this.target.ToString());
            }

            // Nullable and IsCDATA are written only when true. XmlParse does not clear them when
            // the attribute is absent, so a fresh task parses them as false.
            if (this.Nullable)
            {
                writer.WriteAttributeString("Nullable", this.nullable.ToString());
            }

            if (this.isCDATA)
            {
                writer.WriteAttributeString("IsCDATA", this.isCDATA.ToString());
            }

            if (this.isCDATA)
            {
                writer.WriteCData(this.text);
            }
            else
            {
                // Non-CDATA text is written raw, so markup in it stays as markup. Text that is not
                // well-formed will corrupt the output document.
                writer.WriteRaw(this.Text);
            }
            writer.WriteEndElement();
        }
        public void XmlParse(XPathNavigator xmlNavigator)
        {
            if (xmlNavigator == null)
                throw new ArgumentNullException("xmlNavigator");

            this.culture = xmlNavigator.GetAttribute("Culture", "");

            // Target is reset to None before the attribute is read, so a reused task does not keep
            // an earlier target. Nullable and IsCDATA get no such reset.
            this.target = ConversionTarget.None;
            string targ = xmlNavigator.GetAttribute("Target", "");
            if (!string.IsNullOrEmpty(targ))
            {
                this.Target = (ConversionTarget)Enum.Parse(typeof(ConversionTarget), targ, true);
            }

            string nullable = xmlNavigator.GetAttribute("Nullable", "");
            // IsCDATA must be read before the text, because it decides how the text is taken.
            string iscDATA = xmlNavigator.GetAttribute("IsCDATA", "");
            if (!string.IsNullOrEmpty(iscDATA))
            {
                // Boolean.Parse accepts "True" or "false" in any case and throws on other text
                // such as "1". Convert.ToBoolean on the Nullable string behaves the same way.
                this.isCDATA = Boolean.Parse(iscDATA);
            }
            if (!string.IsNullOrEmpty(nullable))
            {
                this.Nullable = Convert.ToBoolean(nullable);
            }

            if (this.IsCDATA)
            {
                // With the flag set, Value returns the concatenated text of all descendant nodes,
                // taken whole without checking for CDATA sections.
                this.text = xmlNavigator.Value;
            }
            else
            {
                // When no IsCDATA flag is present, the flag is taken from whether the node itself
                // contains CDATA.
                this.isCDATA = Scope.IsHavingCData(xmlNavigator, out this.text);
            }
        }
    }
}
