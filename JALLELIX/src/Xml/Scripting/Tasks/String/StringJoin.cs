/*
 * Joins the value task's result into one string, with Seperator between items. An array result is
 * joined item by item, and any other result counts as a single item. Null items become empty
 * strings, and when IgnoreEmptyValues is set, items with empty text are dropped. A null value
 * gives null. Seperator and IgnoreEmptyValues are carried as attributes.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    public sealed class StringJoin : ValueBasedTask, ITask, IXmlSerializable
    {
        /// <summary>
        /// This default holds only for instances built in code; XmlParseCore sets the separator to
        /// an empty string when the attribute is absent.
        /// </summary>
        private string seperator = ", ";
        private bool ignoreEmptyValues = false;

        public StringJoin(Project project)
            : base("StringJoin", project) { }

        public string Seperator
        {
            get
            {
                return seperator;
            }
            set
            {
                seperator = value;
            }
        }

        public bool IgnoreEmptyValues
        {
            get
            {
                return ignoreEmptyValues;
            }
            set
            {
                ignoreEmptyValues = value;
            }
        }

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            EnsureValueTask();

            object value = this.Value.Execute(scope);
            if (value == null)
            {
                return null;
            }

            ArrayList stringArray = new ArrayList();
            Array valueArray = null;
            // Only real arrays are split; lists and other collections count as one item and are
            // joined through their ToString.
            if (value.GetType().IsArray)
            {
                valueArray = (Array)value;
            }
            else
            {
                valueArray = new object[] { value };
            }

            foreach (object objectItem in valueArray)
            {
                string stringItem = string.Empty;
                if (objectItem != null)
                {
                    stringItem = objectItem.ToString();
                }

                // Example: a, null, b joins to "a, , b" by default and to "a, b" with
                // IgnoreEmptyValues set.
                if (!this.ignoreEmptyValues || !string.IsNullOrEmpty(stringItem))
                {
                    stringArray.Add(stringItem);
                }
            }

            // ToArray with a type yields the string[] that string.Join needs.
            return string.Join(this.seperator, (string[])stringArray.ToArray(typeof(string)));
        }

        #endregion

        #region IXmlSerializable Parse


        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.seperator = xmlNavigator.GetAttribute("Seperator", "");

            string ignoreEmptyValues = xmlNavigator.GetAttribute("IgnoreEmptyValues", "");
            if (!string.IsNullOrEmpty(ignoreEmptyValues))
            {
                // bool.TryParse accepts True or False in any letter case; any other text fails
                // parsing with a ScriptingException.
                if (!bool.TryParse(ignoreEmptyValues, out this.ignoreEmptyValues))
                {
                    throw new ScriptingException(Strings.InvalidBooleanStatement);
                }
            }
        }

        #endregion

        #region IXmlSerializable Compile

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // An empty separator is omitted unless Complete is set, and parsing an absent
            // attribute yields an empty separator again, so the round trip holds.
            if (!string.IsNullOrEmpty(this.seperator) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Seperator", this.seperator);
            }

            if (this.ignoreEmptyValues || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("IgnoreEmptyValues", this.ignoreEmptyValues.ToString());
            }
        }

        #endregion
    }
}
