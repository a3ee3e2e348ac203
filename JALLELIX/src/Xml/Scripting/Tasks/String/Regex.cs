/*
 * Runs a regular expression over a value and executes the child tasks for each match. Execute
 * builds the Regex from the resolved pattern, resolves Input, and passes each string to
 * MatchString, whether it comes from a node set, a single node or a plain string. In match mode,
 * each match runs the children in a cloned scope, with the whole match and every group stored as
 * $(name) variables. In replace mode, Regex.Replace calls ReplaceMatch for each match and uses the
 * children's result as the replacement text. The regex and the scope used during replacement live
 * in instance fields, so concurrent executions of one instance would share them.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    /// <summary>
    /// Regex task.
    /// </summary>
    public sealed class Regex : TaskCollection, ITask, IXmlSerializable
    {
        /// <summary>
        /// XmlCompileCore compares against this value to omit Options when they equal the initial
        /// ones.
        /// </summary>
        private const RegexOptions DEFAULTOPTIONS = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled;

        #region Private Fields

        private string input;
        private string pattern;
        private bool replace = false;
        private RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled;
        /// <summary>
        /// With the default name, the whole match text is available to the children as $(Match).
        /// </summary>
        private string matchVariable = "Match";

        // Calculated values
        private System.Text.RegularExpressions.Regex regex = null;
        /// <summary>
        /// MatchEvaluator takes only the Match, so MatchString stores the scope here for
        /// ReplaceMatch to read during Regex.Replace.
        /// </summary>
        private Scope currentScope = null;

        #endregion

        #region Constructor

        public Regex(Project project)
            : base("Regex", project) { }

        #endregion

        #region Public Properties

        [VariableSpec]
        public string Input
        {
            get
            {
                return input;
            }
            set
            {
                input = value;
            }
        }

        [VariableSpec]
        public string Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
            }
        }

        public RegexOptions Options
        {
            get
            {
                return options;
            }
            set
            {
                options = value;
            }
        }

        public bool Replace
        {
            get
            {
                return replace;
            }
            set
            {
                replace = value;
            }
        }

        public string MatchVariable
        {
            get
            {
                return matchVariable;
            }
            set
            {
                matchVariable = value;
            }
        }

        #endregion

        #region ITask Members

        /// <summary>
        /// Executes a regular expression task, via creating a scope and executing tasks within them.
        /// </summary>
        /// <param name="scope">Scope of task.</param>
        /// <returns>Resut of regex task.</returns>
        public object Execute(Scope scope)
        {
            string expPattern = scope.FinalValue(pattern).ToString();
            // The regex is rebuilt on every execution, so Pattern can depend on scope variables.
            regex = new System.Text.RegularExpressions.Regex(expPattern, options);

            // The resolved input may be a node set, a single node or a string; each branch below
            // reduces it to text.
            object source = scope.FinalValue(input);
            if (source == null)
            {
                throw new ArgumentNullException("Input");
            }

            object result = null;

            XPathNodeIterator list = source as XPathNodeIterator;
            XPathNavigator node = source as XPathNavigator;
            if (list != null)
            {
                // Each node is matched in turn, and only the result for the last node is returned.
                foreach (XPathNavigator item in list)
                {
                    result = MatchString(scope, item.Value);
                }
            }
            else if (node != null)
            {
                result = MatchString(scope, node.Value);
            }
            else if (source.GetType() == typeof(string))
            {
                result = MatchString(scope, source.ToString());
            }
            else
            {
                throw new ArgumentException("Node");
            }

            return result;
        }

        private object MatchString(Scope scope, string value)
        {
            object result = null;

            // In replace mode the result is the whole input with each match replaced; with no
            // matches Regex.Replace returns the input unchanged.
            if (Replace)
            {
                currentScope = scope;
                result = regex.Replace(value, new MatchEvaluator(ReplaceMatch));
            }
            else
            {
                // In match mode the result is that of the last match, or null when nothing
                // matches.
                foreach (Match match in regex.Matches(value))
                {
                    Scope cloneScope = scope.Clone();
                    result = ExecuteMatch(cloneScope, match);
                }
            }

            return result;
        }

        private string ReplaceMatch(Match match)
        {
            // Each replacement works on its own clone of the stored scope, and the children's
            // result is turned into text with ToString.
            Scope currentScopeClone = currentScope.Clone();
            return ExecuteMatch(currentScopeClone, match).ToString();
        }

        private object ExecuteMatch(Scope scope, Match match)
        {
            // Example: pattern (?<a>\d+)-(?<b>\d+) on 12-34 sets $(Match) and $(0) to 12-34, $(a)
            // to 12 and $(b) to 34. Group 0 is the whole match, and a group that did not take part
            // gets an empty string.
            scope.Variables["$(" + MatchVariable + ")"] = match.Value;

            string[] names = regex.GetGroupNames();
            for (int i = 0; i < names.Length; i++)
            {
                scope.Variables["$(" + names[i] + ")"] = match.Groups[names[i]].Value;
            }

            // The value returned by Run becomes the result of this match and, in replace mode, its
            // replacement text.
            return Run(scope);
        }

        #endregion

        #region IXmlSerializable Members

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            writer.WriteAttributeString("Input", this.input);
            writer.WriteAttributeString("Pattern", this.pattern);
            // Replace is always written; Options is written only when it differs from the default.
            writer.WriteAttributeString("Replace", this.replace.ToString());
            writer.WriteAttributeString("MatchVariable", this.matchVariable);

            if (this.options != DEFAULTOPTIONS)
            {
                writer.WriteAttributeString("Options", this.options.ToString());
            }

            base.XmlCompileCore(writer, options);
        }

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.input = xmlNavigator.GetAttribute("Input", string.Empty);
            this.pattern = xmlNavigator.GetAttribute("Pattern", string.Empty);

            string replaceValue = xmlNavigator.GetAttribute("Replace", string.Empty);
            if (!string.IsNullOrEmpty(replaceValue))
            {
                this.replace = bool.Parse(replaceValue);
            }

            string optionsValue = xmlNavigator.GetAttribute("Options", string.Empty);
            if (!string.IsNullOrEmpty(optionsValue))
            {
                // Enum.Parse accepts the comma-separated flag names that ToString writes, such as
                // IgnoreCase, Multiline, so compiled Options parse back to the same value.
                this.options = (RegexOptions)Enum.Parse(typeof(RegexOptions), optionsValue);
            }

            string matchVariableValue = xmlNavigator.GetAttribute("MatchVariable", string.Empty);
            if (!string.IsNullOrEmpty(matchVariableValue))
            {
                this.matchVariable = matchVariableValue;
            }
            else
            {
                // An absent MatchVariable resets to Match, so the default survives reparsing an
                // instance.
                this.matchVariable = "Match";
            }

            base.XmlParseCore(xmlNavigator);
        }

        #endregion
    }
}
