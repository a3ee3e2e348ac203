/*
 * Extracts part of the value task's result as text. StartIndex and the optional Length may contain
 * variables and are resolved to ints on each execution. A start beyond the end gives an empty
 * string, an absent Length takes the rest of the text, and a Length that would run past the end is
 * shortened to fit.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    public class SubString : ValueBasedTask, ITask, IXmlSerializable
    {
        private string startIndex;
        private string length;

        public SubString(Project project)
            : base("SubString", project) { }

        [VariableSpec]
        public string StartIndex
        {
            get
            {
                return startIndex;
            }
            set
            {
                startIndex = value;
            }
        }

        [VariableSpec]
        public string Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            EnsureValueTask();

            int startIndexValue = Scope.ConvertToInt(scope.FinalValue(startIndex), CultureInfo.InvariantCulture);

            // -1 marks an absent Length, so an explicit Length of -1 behaves the same way and
            // takes the rest of the text.
            int lengthValue = -1;
            if (!string.IsNullOrEmpty(length))
            {
                lengthValue = Scope.ConvertToInt(scope.FinalValue(length), CultureInfo.InvariantCulture);
            }

            object value = this.Value.Execute(scope);
            if (value == null)
            {
                throw new ScriptingException("Result of value is null.");
            }

            string valueString = Convert.ToString(value);

            // A start equal to the text length still reaches Substring, which returns an empty
            // string; a negative start throws ArgumentOutOfRangeException.
            if (startIndexValue > valueString.Length)
            {
                return string.Empty;
            }

            if (lengthValue == -1)
            {
                return valueString.Substring(startIndexValue);
            }
            else
            {
                // Example: abcdef with start 4 and length 5 needs 9 characters but has 6, so the
                // length becomes 2 and the result is ef.
                if (valueString.Length < startIndexValue + lengthValue)
                {
                    lengthValue = valueString.Length - startIndexValue;
                }

                return valueString.Substring(startIndexValue, lengthValue);
            }
        }

        #endregion

        #region IXmlSerializable Members

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            startIndex = xmlNavigator.GetAttribute("StartIndex", "");
            length = xmlNavigator.GetAttribute("Length", "");
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // StartIndex is always written; Length only when it is set or Complete is requested.
            writer.WriteAttributeString("StartIndex", startIndex);
            if (!string.IsNullOrEmpty(this.length) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Length", length);
            }
        }

        #endregion
    }
}
