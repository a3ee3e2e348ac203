/*
 * Pads the value task's result to a target width with a padding character, on the left or the
 * right. TotalWidth may contain variables and is resolved to an int on each execution, PaddingChar
 * supplies a single character, and Direction chooses PadLeft or PadRight. Parsing fills in a space
 * and Left for missing attributes, and compiling omits those defaults unless Complete is
 * requested. Compiling requires TotalWidth to be set.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    public class StringPadding : ValueBasedTask, ITask, IXmlSerializable
    {
        private string totalWidth;
        private string paddingChar = " ";
        /// <summary>
        /// Left is the first enum member, so an unset direction pads on the left.
        /// </summary>
        private PaddingDirection direction;

        public StringPadding(Project project)
            : base("StringPadding", project) { }

        public PaddingDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        [VariableSpec]
        public string TotalWidth
        {
            get
            {
                return totalWidth;
            }
            set
            {
                totalWidth = value;
            }
        }

        public string PaddingChar
        {
            get
            {
                return paddingChar;
            }
            set
            {
                paddingChar = value;
            }
        }

        #region ITask Members

        object ITask.Execute(Scope scope)
        {
            EnsureValueTask();

            // The width is resolved before the value task runs, so variables that task sets do not
            // affect it.
            int totalWidthValue = Scope.ConvertToInt(scope.FinalValue(totalWidth), CultureInfo.InvariantCulture);

            object value = this.Value.Execute(scope);
            if (value == null)
            {
                throw new ScriptingException("Result of value is null.");
            }

            string valueString = Convert.ToString(value);

            if (this.direction == PaddingDirection.Left)
            {
                // Example: 42 at width 5 with 0 gives 00042. A width at or below the text length
                // returns the text unchanged, and a negative width throws. Convert.ToChar needs a
                // string of exactly one character.
                return valueString.PadLeft(totalWidthValue, Convert.ToChar(this.paddingChar));
            }
            else
            {
                return valueString.PadRight(totalWidthValue, Convert.ToChar(this.paddingChar));
            }
        }

        #endregion

        #region IXmlSerializable Members

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            totalWidth = xmlNavigator.GetAttribute("TotalWidth", "");

            string paddinChar = xmlNavigator.GetAttribute("PaddingChar", "");
            if (!string.IsNullOrEmpty(paddinChar))
            {
                this.paddingChar = paddinChar;
            }
            else
            {
                this.paddingChar = " ";
            }

            string directionValue = xmlNavigator.GetAttribute("Direction", "");
            if (!string.IsNullOrEmpty(directionValue))
            {
                this.direction = (PaddingDirection)Enum.Parse(typeof(PaddingDirection), directionValue);
            }
            else
            {
                this.direction = PaddingDirection.Left;
            }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // Unlike the other properties, TotalWidth has no default, so compiling an instance
            // without it fails.
            if (string.IsNullOrEmpty(totalWidth))
            {
                throw new ScriptingException("Invalid total width property.");
            }

            writer.WriteAttributeString("TotalWidth", totalWidth);

            // The space and Left defaults are omitted unless Complete is set, because parsing
            // restores them.
            if (this.paddingChar != " " || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("PaddingChar", paddingChar);
            }
            if (this.direction != PaddingDirection.Left || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Direction", direction.ToString());
            }
        }

        #endregion

        public enum PaddingDirection
        {
            Left,
            Right
        }
    }
}
