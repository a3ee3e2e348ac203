/*
 * Trims one character from either end or both ends of the value task's result. TrimChar defaults
 * to a space and Direction to Both. Parsing resets missing attributes to these defaults, and
 * compiling writes them only when they differ from the defaults or Complete is requested.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    public sealed class StringTrim : ValueBasedTask, ITask, IXmlSerializable
    {
        private TrimDirection direction = TrimDirection.Both;
        private string trimChar = " ";

        public StringTrim(Project project)
            : base("StringTrim", project) { }

        #region ITask Members

        public TrimDirection Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }

        public string TrimChar
        {
            get
            {
                return trimChar;
            }
            set
            {
                trimChar = value;
            }
        }

        object ITask.Execute(Scope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            EnsureValueTask();

            object value = this.Value.Execute(scope);
            if (value == null)
            {
                throw new ScriptingException("Result of value is null.");
            }

            string stringValue = Convert.ToString(value);
            if (this.Direction == TrimDirection.Both)
            {
                // Example: --ab-- trimmed of - gives ab for Both, ab-- for Left and --ab for
                // Right, and every repeated occurrence at that end is removed. Convert.ToChar
                // throws for a TrimChar longer than one character.
                return stringValue.Trim(new char[] { Convert.ToChar(this.trimChar) });
            }
            else if (this.Direction == TrimDirection.Left)
            {
                return stringValue.TrimStart(new char[] { Convert.ToChar(this.trimChar) });
            }
            else
            {
                // Any direction other than Both and Left, that is Right, trims the end only.
                return stringValue.TrimEnd(new char[] { Convert.ToChar(this.trimChar) });
            }
        }

        #endregion

        #region IXmlSerializable Members

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            // The local variable shadows the field, so the field is assigned explicitly through
            // this.
            string trimChar = xmlNavigator.GetAttribute("TrimChar", "");
            if (!string.IsNullOrEmpty(trimChar))
            {
                this.trimChar = trimChar;
            }
            else
            {
                this.trimChar = " ";
            }

            string directionValue = xmlNavigator.GetAttribute("Direction", "");
            if (!string.IsNullOrEmpty(directionValue))
            {
                this.direction = (TrimDirection)Enum.Parse(typeof(TrimDirection), directionValue);
            }
            else
            {
                this.direction = TrimDirection.Both;
            }
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            if (this.trimChar != " " || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("TrimChar", trimChar);
            }
            if (this.direction != TrimDirection.Both || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Direction", direction.ToString());
            }
        }

        #endregion

        public enum TrimDirection
        {
            Left,
            Right,
            Both
        }
    }
}
