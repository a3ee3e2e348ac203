/*
 * Concatenates the results of the child tasks, each executed against the same scope, into one
 * string, skipping null and DBNull results.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    public class StringConcat : TaskCollection, ITask, IXmlSerializable
    {
        public StringConcat(Project project)
            : base("StringConcat", project)
        { }

        #region ITask Members

        public object Execute(Scope scope)
        {
            StringBuilder resultBuilder = new StringBuilder();

            foreach (ITask item in this.Items)
            {
                object itemValue = item.Execute(scope);
                if (itemValue != null && itemValue != DBNull.Value)
                {
                    // The invariant culture keeps the text stable: 1.5 and x give 1.5x whatever
                    // the current culture.
                    resultBuilder.Append(Convert.ToString(itemValue, System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            return resultBuilder.ToString();
        }

        #endregion
    }
}
