using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    /// <summary>
    /// Represents a task that can replace the occurences of an 
    /// old value with a new value in a string.
    /// </summary>
    public class StringReplace : ValueBasedTask, ITask
    {
        string oldValue;
        string newValue;
        /// <summary>
        /// Initializes a new instance of StringReplace class.
        /// </summary>
        public StringReplace(Project project) : base("StringReplace", project)
        {
        }
        /// <summary>
        /// Gets or sets the expression to return the old value.
        /// </summary>
        [VariableSpec]
        public string OldValue
        {
            get
            {
                return oldValue;
            }
            set
            {
                oldValue = value;
            }
        }
        /// <summary>
        /// Gets or sets the expression to return the new value.
        /// </summary>
        [VariableSpec]
        public string NewValue
        {
            get
            {
                return newValue;
            }
            set
            {
                newValue = value;
            }
        }

        /// <summary>
        /// Executes the task within the given Scope object and returns the
        /// execution result.
        /// </summary>
        public object Execute(Scope scope)
        {
            // FinalValue results that are not strings become null here. A null new value removes
            // every match, but a null or empty old value makes Replace throw.
            string tOldValue = scope.FinalValue(oldValue) as string;
            string tNewValue = scope.FinalValue(newValue) as string;
            object toBeReplaced = this.Value.Execute(scope);
            if (toBeReplaced == null)
                throw new InvalidOperationException("New value cannot be null");
            // A node is replaced on its text value, so markup is dropped and the result is always
            // a plain string.
            if(toBeReplaced is XPathNavigator)
            {
                return ((XPathNavigator)toBeReplaced).Value.Replace(tOldValue, tNewValue);
            }
            // The exact type check on string matches only string, because string cannot be
            // subclassed. Any other result falls through to the exception.
            if (toBeReplaced.GetType() == typeof(string))
            {
                return toBeReplaced.ToString().Replace(tOldValue, tNewValue);
            }
            throw new InvalidOperationException("Value must be a string or node.");
        }

        /// <summary>
        /// Core methods that compiles the data in the object.
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // The attributes are written before the base call, which may write child content.
            // Attributes cannot follow content on an XmlWriter.
            writer.WriteAttributeString("OldValue", this.oldValue);
            writer.WriteAttributeString("NewValue", this.newValue);
            base.XmlCompileCore(writer, options);
        }

        /// <summary>
        /// Core method that parses the XML data into the object.
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            // A missing attribute is read as an empty string, not null.
            this.oldValue = xmlNavigator.GetAttribute("OldValue", string.Empty);
            this.newValue = xmlNavigator.GetAttribute("NewValue", string.Empty);
            base.XmlParseCore(xmlNavigator);
        }
    }
}
