/*
 * Subtracts the second child task's date from the first and returns the TimeSpan. It first checks
 * that there are exactly two children and converts both values with the invariant culture.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{

	public class TimeSpanTask : TaskCollection, ITask
	{
        public TimeSpanTask(Project project)
            : base("TimeSpan", project)
        { }

		public new object Execute(JALLELIX.Xml.Scripting.Scope scope)
		{
			if (this.Count != 2)
			{
				throw new ScriptingException(Strings.InvalidDateDifferenceStatement);
			}

			object day1Obj = base[0].Execute(scope);
			object day2Obj = base[1].Execute(scope);

			DateTime day1 = Scope.ConvertToDate(day1Obj, CultureInfo.InvariantCulture); 
			DateTime day2 = Scope.ConvertToDate(day2Obj, CultureInfo.InvariantCulture); 

			// The first date minus the second, so an earlier first date gives a negative span;
			// noon minus 13:30 on the same day is -01:30:00.
			return day1 - day2;
		}

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            base.XmlParseCore(xmlNavigator);
        }
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            base.XmlCompileCore(writer, options);
        }
	}
}
