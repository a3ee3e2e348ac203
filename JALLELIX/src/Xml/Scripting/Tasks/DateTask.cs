/*
 * Performs one date operation on the DateTime produced by the First child task. It can add an
 * amount of a unit, subtract a second DateTime, read a component, or move to the start or end of a
 * unit. Operation and Part come from attributes, parsed ignoring case, and the first two child
 * elements become the First and Second tasks. Execute is implemented explicitly for ITask, so it
 * is reached only through that interface. Second is evaluated only by Add and Subtract.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
    /// <summary>
    /// A task for date related scripting
    /// </summary>
    [Obsolete("This class obsoleted by DateDifference and DateAdd tasks")]
    public sealed class DateTask : ITask, IXmlSerializable {
        /// <summary>
        /// Selects which branch of Execute runs. It is parsed by name, ignoring case, from the
        /// Operation attribute.
        /// </summary>
        public enum DateOperation : int {
            Add,
            Subtract,
            First,
            Last,
            GetPart
        }

        /// <summary>
        /// The unit each operation works on. Not every operation accepts every value; an
        /// unsupported combination throws ScriptingException.
        /// </summary>
        public enum DatePart : int {
            Second,
            Minute,
            Hour,
            Day,
            Month,
            Year,
            DayOfWeek
        }


        private Project project;
        /// <summary>
        /// Child task whose result must be a DateTime; Execute throws a ScriptingException for any
        /// other result.
        /// </summary>
        private ITask first;
        /// <summary>
        /// Child task evaluated only by Add, which needs a numeric amount, and Subtract, which
        /// needs a DateTime.
        /// </summary>
        private ITask second;
        private DateOperation operation;
        private DatePart part;

        /// <summary>
        /// Data operation constructor
        /// </summary>
        public DateTask(Project project) {
            this.project = project;
        }

        /// <summary>
        /// Gets or sets first datetime value
        /// </summary>
        public ITask First {
            get { return first; }
            set { first = value; }
        }

        /// <summary>
        /// Gets or sets second datetime value
        /// </summary>
        public ITask Second {
            get { return second; }
            set { second = value; }
        }

        /// <summary>
        /// Gets or sets the type of date operation
        /// </summary>
        public DateOperation Operation {
            get { return operation; }
            set { operation = value; }
        }

        /// <summary>
        /// Gets or sets size of the date part
        /// </summary>
        public DatePart Part {
            get { return part; }
            set { part = value; }
        }

        /// <summary>
        /// Executes the task: Performs the date operation on the given values.
        /// </summary>
        object ITask.Execute(Scope scope) {
            // First is evaluated before the operation and part are checked. Its side effects
            // therefore happen even when the operation or part later throws.
            object result1 = first.Execute(scope);
            if(!(result1 is DateTime)) {
                throw new ScriptingException(Strings.FirstValueIsNotDateTime);
            }
            DateTime firstDate = (DateTime)result1;
            object result2;
            switch(this.operation) {
                case DateOperation.Add:
                    result2 = second.Execute(scope);
                    // Only decimal, int and double amounts are accepted, so a long or a string
                    // such as "3" is rejected.
                    if(!(result2 is decimal) && !(result2 is int) && !(result2 is double)) {
                        throw new ScriptingException("Second value is not numeric.");
                    }

                    // Second, Minute, Hour and Day keep fractions through double. Month and Year
                    // go through Convert.ToInt32, which rounds halves to even, so 1.5 months adds
                    // 2 and 2.5 months also adds 2. DayOfWeek falls to the default and throws.
                    switch(part) {
                        case DatePart.Minute:
                            return firstDate.AddMinutes(Convert.ToDouble(result2));
                        case DatePart.Second:
                            return firstDate.AddSeconds(Convert.ToDouble(result2));
                        case DatePart.Hour:
                            return firstDate.AddHours(Convert.ToDouble(result2));
                        case DatePart.Day:
                            return firstDate.AddDays(Convert.ToDouble(result2));
                        case DatePart.Month:
                            return firstDate.AddMonths(Convert.ToInt32(result2));
                        case DatePart.Year:
                            return firstDate.AddYears(Convert.ToInt32(result2));
                        default:
                            throw new ScriptingException("Invalid date part.");
                    }
                case DateOperation.Subtract:
                    result2 = second.Execute(scope);
                    if(result2 is DateTime) {
                        // The difference is First minus Second, so an earlier First gives a
                        // negative result. For example, 10:30 minus 09:00 with part Hour gives
                        // 1.5.
                        TimeSpan diff = firstDate.Subtract((DateTime)result2);
                        // Only Second through Day can be measured; Month, Year and DayOfWeek fall
                        // to the default and throw.
                        switch(part) {
                            case DatePart.Second:
                                return (decimal)diff.TotalSeconds;
                            case DatePart.Minute:
                                return (decimal)diff.TotalMinutes;
                            case DatePart.Hour:
                                return (decimal)diff.TotalHours;
                            case DatePart.Day:
                                return (decimal)diff.TotalDays;
                            default:
                                throw new ScriptingException("Invalid date part.");
                        }
                    }
                    throw new ScriptingException("Second value must be type of datetime for subtract operation");
                case DateOperation.GetPart:
                    // Numeric parts are returned as int, while DayOfWeek returns the day name as a
                    // string, such as Monday.
                    switch(part) {
                        case DatePart.Second:
                            return firstDate.Second;
                        case DatePart.Minute:
                            return firstDate.Minute;
                        case DatePart.Hour:
                            return firstDate.Hour;
                        case DatePart.Day:
                            return firstDate.Day;
                        case DatePart.Month:
                            return firstDate.Month;
                        case DatePart.Year:
                            return firstDate.Year;
                        case DatePart.DayOfWeek:
                            return firstDate.DayOfWeek.ToString();
                        default:
                            throw new ScriptingException("Invalid date part.");
                    }
                case DateOperation.First:
                    // Truncates to the start of the unit and keeps Kind. For example, 14:37:22
                    // with Hour gives 14:00:00 on the same day, and Month moves to day 1 at
                    // midnight. Second returns the value unchanged, milliseconds included, while
                    // the other parts rebuild the value from whole components.
                    switch(part) {
                        case DatePart.Second:
                            return firstDate;
                        case DatePart.Minute:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour,
                                firstDate.Minute, 0, firstDate.Kind);
                        case DatePart.Hour:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour,
                                0, 0, firstDate.Kind);
                        case DatePart.Day:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, 0, 0, 0, firstDate.Kind);
                        case DatePart.Month:
                            return new DateTime(firstDate.Year, firstDate.Month, 1, 0, 0, 0, firstDate.Kind);
                        case DatePart.Year:
                            return new DateTime(firstDate.Year, 1, 1, 0, 0, 0, firstDate.Kind);
                        default:
                            throw new ScriptingException("Invalid date part.");
                    }
                case DateOperation.Last:
                    // Moves to the last whole second of the unit, so milliseconds are dropped. For
                    // example, 14:37:22 with Hour gives 14:59:59. Month uses DaysInMonth, so
                    // February in a leap year ends on day 29.
                    switch(part) {
                        case DatePart.Second:
                            return firstDate;
                        case DatePart.Minute:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour,
                                firstDate.Minute, 59, firstDate.Kind);
                        case DatePart.Hour:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour,
                                59, 59, firstDate.Kind);
                        case DatePart.Day:
                            return new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, 23, 59, 59, firstDate.Kind);
                        case DatePart.Month:
                            return new DateTime(firstDate.Year, firstDate.Month, DateTime.DaysInMonth(firstDate.Year,
                                firstDate.Month), 23, 59, 59, firstDate.Kind);
                        case DatePart.Year:
                            return new DateTime(firstDate.Year, 12, 31, 23, 59, 59, firstDate.Kind);
                        default:
                            throw new ScriptingException("Invalid date part.");
                    }
                default:
                    throw new ScriptingException(Strings.UnknownOperation);
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Parses task with all its values
        /// </summary>
        void IXmlSerializable.XmlParse(XPathNavigator xmlNavigator) {
            // A missing attribute leaves the current Operation or Part in place, and a fresh
            // instance keeps Add and Second. An unknown name makes Enum.Parse throw.
            string operationStr = xmlNavigator.GetAttribute("Operation", "");
            if(!string.IsNullOrEmpty(operationStr)) {
                operation = (DateOperation)Enum.Parse(typeof(DateOperation), operationStr, true);
            }
            string partStr = xmlNavigator.GetAttribute("Part", "");
            if(!string.IsNullOrEmpty(partStr)) {
                part = (DatePart)Enum.Parse(typeof(DatePart), partStr, true);
            }
            // Children are reassigned from scratch. The first element child becomes First, the
            // second becomes Second, and any further children are ignored.
            this.first = null;
            this.second = null;
            foreach(XPathNavigator location in xmlNavigator.SelectChildren(XPathNodeType.Element)) {
                if(first == null) {
                    first = project.CreateTask(location);
                }
                else if(second == null) {
                    second = project.CreateTask(location);
                    break;
                }
            }
        }

        /// <summary>
        /// Compiles task with all its variables  as an XML element and returns it
        /// </summary>
        void IXmlSerializable.XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
            writer.WriteStartElement("Date");
            // Operation and Part are always written, even at their defaults, so parsing the output
            // restores the same values.
            writer.WriteAttributeString("Operation", operation.ToString());
            writer.WriteAttributeString("Part", part.ToString());
            // Children are written in First, Second order, which is the order XmlParse reads them
            // back.
            if(first != null) {
                first.XmlCompile(writer, options);
            }
            if(second != null) {
                second.XmlCompile(writer, options);
            }
            writer.WriteEndElement();
        }
        #endregion
    }
}
