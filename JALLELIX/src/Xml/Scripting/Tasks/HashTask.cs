/*
 * Hashes the string produced by the inherited value task, either with HashingHelper.SHA1AsString
 * or with the runtime's string hash code, and returns the result as text.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
    public class HashTask : ValueBasedTask, ITask
    {
        private bool useSystem;

        public HashTask(Project project)
            : base("Hash", project)
        { }
        [VariableSpec()]
        public bool UseSystem
        {
            get { return this.useSystem; }
            set { this.useSystem = value; }
        }

        public new object Execute(Scope scope)
        {
            this.EnsureValueTask();
            object input = this.Value.Execute(scope);
            if (input == null)
            {
                throw new ScriptingException("Executed value is null or empty!");
            }
            // Only an actual string passes; a number or a navigator is rejected, not converted.
            if (!(input is string))
            {
                throw new ScriptingException("Executed value is not a string!");
            }
            string value = input.ToString();
            if (this.useSystem)
            {
                // On .NET Core and later, string hashing is randomized per process, so this value
                // can differ between runs.
                return value.GetHashCode().ToString();
            }
            return HashingHelper.SHA1AsString(value);
        }


        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("UseSystem", this.UseSystem.ToString());
        }
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            string system = xmlNavigator.GetAttribute("UseSystem", "");
            if (!string.IsNullOrEmpty(system))
            {
                // Boolean.Parse accepts True or False in any casing and throws on any other text.
                this.useSystem = Boolean.Parse(system);
            }
        }
    }
}
