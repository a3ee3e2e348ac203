using System;
using System.Data;
using System.Xml; 
using System.Xml.XPath;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using JALLELIX.Xml.Xsl;

namespace JALLELIX.Xml.Scripting
{
	/// <summary>
	/// The scope a scripting task is executed against.
	/// </summary>
	public class Scope
	{
		ScopeVariables variables;
		XPathNavigator dataNode;
		XmlNamespaceManager nsManager;
		Dictionary<string, Project> importedProjects;
		bool _break = false;
		// Set with Break by a Return, so that loops and Try pass it on instead of ending there.
		internal bool returned;
		object retVal;
		const string Now = "Now", Today = "Today", StartOfMonth = "StartOfMonth", StartOfYear = "StartOfYear";
		/// <summary>
		/// This is the default character for casting a value to as xpath query.
		/// </summary>
		public const string XPathModifier = "::";
		/// <summary>
		/// This is the default character for casting a value to as scripting task.
		/// </summary>
		public const string EvalModifier = "eval::";
		/// <summary>
		/// This is the reserved keyword for creating a new guid.
		/// </summary>
		public const string NewGuid = "NewGuid";

		/// <summary>
		/// Constructs a new scope which has no parent
		/// </summary>
		internal Scope(IXPathNavigable dataNode, Dictionary<string, Project> importedProjects)
		{
			this.dataNode = dataNode.CreateNavigator();
			this.variables = new ScopeVariables(this);
			if (importedProjects != null)
			{
				this.importedProjects = new Dictionary<string, Project>(importedProjects);
			}
		}

		private Scope(XPathNavigator dataNode, ScopeVariables variables)
		{
			this.dataNode = dataNode;
			this.variables = new ScopeVariables(this, variables);
		}

		/// <summary>
		/// Gets the collection of <see cref="ScopeVariables"/> associated with this scope. 
		/// </summary>
		public ScopeVariables Variables 
		{
			get
			{
				return variables;
			}
		}

		/// <summary>
		/// Gets the current xpath node for XPath evaluation. This property is never null.
		/// </summary>
		public XPathNavigator DataNode
		{
			get
			{
				return dataNode;
			}
		}
		
		/// <summary>
		/// Gets the <see cref="XmlNamespaceManager"/> that contains XPath expression context informaton.
		/// </summary>
		public XmlNamespaceManager NamespaceManager
		{
			get
			{
				if (nsManager == null)
				{
					nsManager = new XsltContext( this.DataNode.NameTable as NameTable );
				}

				return nsManager;
			}
		}

		/// <summary>
		/// Gets the collection of imported projects
		/// </summary>
		public Dictionary<string, Project> ImportedProjects
		{
			get
			{
				if (importedProjects == null)
				{
					importedProjects = new Dictionary<string, Project>();
				}

				return importedProjects;
			}
		}

		/// <summary>
		/// Gets the break flag of the scope. If it's true, all the scripting task registered with 
		/// following graph execution will abort.
		/// Default is false.
		/// </summary>
		public bool Break
		{
			get
			{
				return _break;
			}
			set
			{
				_break = value;
			}
		}

		/// <summary>
		/// When a scripting graph execution ends by Task.Return, this property is valid. 
		/// If it's nothing, it's null.
		/// </summary>
		public object ReturnValue
		{
			get
			{
				return retVal;
			}
			set
			{
				retVal = value;
			}
		}

		/// <summary>
		/// Null, empty text and an unparsable string always give false or throw here; only a boxed
		/// bool, "true"/"false" in any case, or an integer string are accepted.
		/// </summary>
		internal static bool ConvertToBoolean(object value)
		{
			if (value == null)
			{
				return false;
			}

			if (value.GetType() == typeof(bool))
			{
				return (bool) value;
			}

			string strValue = Convert.ToString(value);

			if (string.IsNullOrEmpty(strValue))
			{
				return false;
			}

			bool boolValue;
			if (bool.TryParse(strValue, out boolValue))
			{
				return boolValue;
			}

			int intValue;
			// NumberStyles.Any also takes thousands separators and parentheses, so "1,000" gives
			// true and "(0)" gives false.
			if (int.TryParse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
			{
				// Zero is false. Any other value is true;
				return intValue != 0;
			}

			throw new ScriptingException(Strings.BooleanConversionFailed);
		}

		internal static System.Guid ConvertToGuid(object value)
		{
			if (value == null)
			{
				return Guid.Empty;
			}

			if (value.GetType() == typeof(Guid))
			{
				return (Guid) value;
			}

			string guid = Convert.ToString(value);
			if (string.IsNullOrEmpty(guid))
			{
				return Guid.Empty;
			}
			
			// A malformed GUID string throws the Guid constructor's FormatException, not a
			// ScriptingException.
			return new Guid(guid);
		}

		internal static int ConvertToInt(object value, IFormatProvider formatProvider)
		{
			// Null and empty text give 0, but whitespace-only text fails parsing and throws.
			if (value == null || value.ToString() == "")
			{
				return 0;
			}

			if (value is int)
			{
				return (int) value;
			}

			int intValue;

			// Non-int values are formatted with the same provider and then parsed, so "3.00" gives
			// 3 while "3.5" or a value past Int32 range throws.
			if (int.TryParse(Convert.ToString(value, formatProvider), NumberStyles.Any, formatProvider, out intValue))
			{
				return intValue;
			}

			throw new ScriptingException(string.Format(
				CultureInfo.InvariantCulture, 
				Strings.ConversionFailed, value, "integer"));
		}

		internal static decimal ConvertToDecimal(object value, IFormatProvider formatProvider)
		{
			if (value == null || value.ToString() == "")
			{
				return 0M;
			}
			
			if (value is decimal)
			{
				return (decimal) value;
			}

			decimal decimalValue;

			// The culture decides the separators: with "de-DE", "1.234,5" gives 1234.5.
			if (decimal.TryParse(Convert.ToString(value, formatProvider), NumberStyles.Any, formatProvider, out decimalValue))
			{
				return decimalValue;
			}

			throw new ScriptingException(string.Format(
				CultureInfo.InvariantCulture, 
				Strings.ConversionFailed, value, "decimal"));
		}

		internal static DateTime ConvertToDate(object value, IFormatProvider formatProvider)
		{
			// Unlike the numeric conversions, null and empty text throw instead of giving a
			// default.
			if (value == null)
			{
				throw new ScriptingException(string.Format(
					CultureInfo.InvariantCulture, 
					Strings.ConversionFailed, "Null", "datetime"));
			}

			if (value is DateTime)
			{
				return (DateTime)value;
			}

			string dateValue = Convert.ToString(value, formatProvider);

			if (string.IsNullOrEmpty(dateValue))
			{
				throw new ScriptingException(string.Format(
					CultureInfo.InvariantCulture,
					Strings.ConversionFailed, "Null", "datetime"));
			}

			// Special reserved key words such as Now and Today
			if ((dateValue) == Now)
			{
				// The keywords are matched exactly and case-sensitively; Now is taken in UTC
				// directly.
				return DateTime.UtcNow;
			}

			if ((dateValue) == Today)
			{
				// Today and the start-of keywords take local midnight and shift it to UTC, so at
				// UTC+2 the result is 22:00 on the previous UTC day.
				return DateTime.Today.ToUniversalTime();
			}

			if ((dateValue) == StartOfMonth)
			{
				DateTime startOfMonth = DateTime.Today;

				if (startOfMonth.Day > 1)
				{
					// On the 17th this adds -16 days, giving the 1st.
					startOfMonth = startOfMonth.AddDays((1 - startOfMonth.Day));
				}

				return startOfMonth.ToUniversalTime();
			}

			if ((dateValue) == StartOfYear)
			{
				DateTime startOfYear = DateTime.Today;

				if (startOfYear.DayOfYear > 1)
				{
					// With DayOfYear 45 this adds -44 days, giving January 1.
					startOfYear = startOfYear.AddDays((1 - startOfYear.DayOfYear));
				}

				return startOfYear.ToUniversalTime();
			}
			
			DateTime dateTime;
			// AssumeUniversal reads text without an offset as UTC but returns local kind, so the
			// value is turned back to UTC; "10:00" gives 10:00 UTC.
			if (DateTime.TryParse(dateValue, formatProvider, DateTimeStyles.AssumeUniversal, out dateTime))
			{
				if (dateTime.Kind != DateTimeKind.Utc)
				{
					dateTime = dateTime.ToUniversalTime();
				}

				return dateTime;
			}

			throw new ScriptingException(string.Format(
				CultureInfo.InvariantCulture, 
				Strings.ConversionFailed, value, "datetime"));
		}

		/// <summary>
		/// Converts a <see cref="value"/> to the specified <see cref="target"/> type.
		/// </summary>
		/// <param name="value">The value to be converted.</param>
		/// <param name="target">The conversion target.</param>
		/// <param name="culture">The culture to be used in conversion.</param>
		/// <returns>The converted value.</returns>
		public object ConvertValue(object value, ConversionTarget target, string culture)
		{
			IFormatProvider formatProvider = CultureInfo.InvariantCulture;
			// No culture means invariant parsing; an unknown culture name throws from CultureInfo.
			if (!string.IsNullOrEmpty(culture))
			{
				formatProvider = new CultureInfo(culture);
			}

			switch (target)
			{
				case ConversionTarget.Bool:
					return ConvertToBoolean(value);
				case ConversionTarget.Integer:
					return ConvertToInt(value, formatProvider);
				case ConversionTarget.Decimal:
					return ConvertToDecimal(value, formatProvider);
				case ConversionTarget.Date:
					return ConvertToDate(value, formatProvider);
				case ConversionTarget.LocalDate:
					// LocalDate is the UTC result moved to this machine's time zone.
					return ConvertToDate(value, formatProvider).ToLocalTime();
				case ConversionTarget.Guid:
					return ConvertToGuid(value);
				default:
					// Targets not listed pass the value through unchanged.
					return value;
			}
		}

		/// <summary>
		/// Finalize the value of a string.
		/// </summary>
		/// <param name="value">The string to be converted.</param>
		/// <returns>A converted object</returns>
		public object FinalValue(string value)
		{
			return FinalValue(value, false);
		}
		
		/// <summary>
		/// Finalize the value of a string.
		/// </summary>
		/// <param name="value">The string to be converted. </param>
		/// <param name="isXml">
		/// Set to true if the value of <see cref="value"/> is an xml string otherwise false.
		/// </param>
		/// <returns>A converted object</returns>
		public object FinalValue(string value, bool isXml)
		{
			// The value must not be null; empty text gives null.
			if (value.Length == 0)
			{
				return null;
			}
			
			// Since we get the input from xml node, that's why
			// they probably contain \r\n at the beginning.
			if (value.StartsWith(Environment.NewLine))
			{
				value = value.Remove(0, Environment.NewLine.Length);
			}

			value = value.Trim();

			// The checks run in a fixed order: GUID keyword, a whole variable, XPath, eval,
			// embedded variables, then the literal text.
			if (value == NewGuid)
			{
				return Guid.NewGuid();
			}

			// Only when the first ')' is the last character is the variable's object returned as
			// is; "$(a)" looks up "$(a)" itself, while "$(a)-$(b)" is expanded into a string.
			if (value.StartsWith("$(") && value.IndexOf(')') == value.Length - 1)
			{
				return Variables[value];
			}

			if (value.StartsWith(XPathModifier))
			{
				// Doing an xpath evaluation
				value = value.Substring(XPathModifier.Length);

				// The query is expanded first so it can hold variables; one hit gives a navigator
				// if the node has children, else its string value, and zero or several hits give
				// the iterator.
				XPathNodeIterator it = dataNode.Select(ExpandValue(value), NamespaceManager);
				if (it.Count == 1)
				{
					it.MoveNext();
					// An element with text has a text child, so only attributes, text and empty
					// elements come back as strings.
					if (it.Current.HasChildren)
					{
						return it.Current;
					}
					
					return it.Current.Value;
				}

				return it;
			}

			if (value.StartsWith(EvalModifier))
			{
				// Executing a command against the current scope
				value = value.Substring(EvalModifier.Length);
				string evalValue = ExpandValue(value);
				// Number, string and boolean results are returned as they are; a node-set gives
				// null when empty, the node's value when single, and throws when larger.
				object obj = Evaluate(evalValue);
				XPathNodeIterator it = obj as XPathNodeIterator;
				if (it != null)
				{
					if (it.Count == 0)
					{
						return null;
					}

					if (it.Count == 1)
					{
						foreach (XPathNavigator o in it)
						{
							return o.Value;
						}
					}

					throw new ScriptingException(string.Format(Strings.InvalidScalarXPath, evalValue));
				}

				return obj;
			}

			if (ContainsVariable(value))
			{
				return ExpandValue(value, isXml);
			}

			return value;
		}

		internal static bool ContainsVariable(string value)
		{
			// Any "$(" counts, even with no closing ')', which then throws during expansion.
			return (value.IndexOf("$(") > -1);
		}

		private void InternalExpandValue(string value, StringBuilder output)
		{
			int start = 0;
			while (start < value.Length)
			{
				int pos = value.IndexOf("$(", start);
				if (pos > -1)
				{
					// Find the closing )
					output.Append(value.Substring(start, pos - start));
					// The name runs to the first ')' after "$(" and keeps both delimiters, so
					// "a$(x)b" looks up "$(x)"; a missing ')' makes end 0.
					int end = value.IndexOf(')', pos) + 1;
					if (end <= 0)
					{
						throw new ScriptingException(string.Format(CultureInfo.CurrentCulture,
							Strings.UnclosedVariableName, value));
					}
					else
					{
						// Get the value from the variabl
						string variableName = value.Substring(pos, end - pos);
						object val = Variables[variableName];

						// And append the value to the current position
						output.Append(val);
						start = end;
					}
				}
				else
				{
					output.Append(value.Substring(start));
					start = value.Length;
				}
			}
		}
		
		/// <summary>
		/// Expands a string vi substitutes variable expression.
		/// </summary>
		/// <param name="value">The string to be expanded.</param>
		/// <returns>An expanded string.</returns>
		public string ExpandValue(string value)
		{
			return ExpandValue(value, false);
		}

		/// <summary>
		/// Expands a string via substitutes variable expression.
		/// </summary>
		/// <param name="value">The string to be expanded.</param>
		/// <param name="isXml">Set to true if string is an xml.</param>
		/// <returns>An expanded string.</returns>
		public string ExpandValue(string value, bool isXml)
		{
			if (value == null)
			{
				return null;
			}

			StringBuilder output = new StringBuilder();
			if (!isXml)
			{
				InternalExpandValue(value, output);
			}
			else
			{
				XmlWriterSettings outputSettings = new XmlWriterSettings();
				
				// In XML mode only text and attribute values are expanded; names, comments and
				// CDATA are copied unchanged, and only local names are written (an element in its
				// namespace), so prefixes are dropped.
				outputSettings.ConformanceLevel = ConformanceLevel.Fragment;
				using (XmlWriter writer = XmlWriter.Create(output,outputSettings))
				{
					XmlReaderSettings inputSettings = new XmlReaderSettings();
					inputSettings.ConformanceLevel = ConformanceLevel.Fragment;

					using (XmlReader reader = XmlReader.Create(new StringReader(value), inputSettings))
					{
						while ( reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									writer.WriteStartElement(reader.LocalName, reader.NamespaceURI);
									if (reader.MoveToFirstAttribute())
									{
										do
										{
											if (reader.NodeType == XmlNodeType.Attribute)
											{
												StringBuilder val = new StringBuilder();
												InternalExpandValue(reader.Value, val);
												writer.WriteAttributeString(reader.LocalName, val.ToString());
											}
											else
											{
												writer.WriteAttributeString(reader.LocalName, reader.Value);
											}
										} while (reader.MoveToNextAttribute());

										// The reader must be back on the element before
										// IsEmptyElement is checked and the next Read.
										reader.MoveToElement();
									}

									// A self-closing element produces no EndElement node, so it is
									// closed here.
									if (reader.IsEmptyElement)
									{
										writer.WriteEndElement();
									}
									break;
								case XmlNodeType.CDATA:
									writer.WriteCData(reader.Value);
									break;
								case XmlNodeType.Text:
									StringBuilder textVal = new StringBuilder();
									InternalExpandValue(reader.Value, textVal);
									// WriteValue escapes the expanded text, so a variable holding
									// markup ends up as text.
									writer.WriteValue(textVal.ToString());
									break;
								case XmlNodeType.Comment:
									writer.WriteComment(reader.Value);
									break;

								case XmlNodeType.EndElement:
									writer.WriteEndElement();
									break;

								case XmlNodeType.Whitespace:
									writer.WriteWhitespace(reader.Value);
									break;

								default:
									// Any other node type, such as a processing instruction, stops
									// the expansion.
									throw new ScriptingException("Unknown xml node type");
							}
						}
					}
				}
			}

			return output.ToString();
		}

		/// <summary>
		/// Check whether a given xml node has CDATA block.
		/// </summary>
		/// <param name="xmlNavigator">The xml node to be checked.</param>
		/// <param name="text">Outputs the value in side CDATA block.</param>
		public static bool IsHavingCData(XPathNavigator xmlNavigator, out string text)
		{
			// Only navigators over an XmlDocument expose an XmlNode; others never report CDATA and
			// return InnerXml.
			XmlNode xmlNode = xmlNavigator.UnderlyingObject as XmlNode;

			if (xmlNode != null && 
				xmlNode.FirstChild != null && 
				xmlNode.FirstChild.NodeType == XmlNodeType.CDATA)
			{
				text = xmlNode.FirstChild.Value;
				return true;
			}

			text = xmlNavigator.InnerXml;
			return false;
		}

		/// <summary>
		/// Sets the inner value of a given xml node by a given one.
		/// </summary>
		/// <param name="xmlNavigator">The navigator points to the given xml node.</param>
		/// <param name="value">The value to be set to.</param>
		public static void UpdateNodeValue(XPathNavigator xmlNavigator, object value)
		{
			// Null and DBNull both clear the node's text.
			if (value == null || value == DBNull.Value)
			{
				xmlNavigator.SetValue(string.Empty);
				return;
			}

			Type objType = value.GetType();

			if (objType == typeof(Guid))
			{
				xmlNavigator.SetTypedValue(value.ToString());
				return;
			}

			// We need to delcare a weak type so that it can be run in the security layer.
			if (objType.FullName == "JALLELIX.Security.Session.Identity" ||
				objType.FullName == "JALLELIX.Security.Session.User")
			{
				string identity = (string) objType.GetProperty("IdentityKey").GetValue(value, null);
				XPathNavigator display = xmlNavigator.SelectSingleNode("@display");
				
				if (display == null)
				{
					xmlNavigator.CreateAttribute("", "display", "", value.ToString());
				}
				else
				{
					display.SetValue(value.ToString());
				}

				xmlNavigator.SetTypedValue(identity);
				return;
			}

			xmlNavigator.SetTypedValue(value);
		}

		/// <summary>
		/// Evaluates a task graph node with a given xpath.
		/// </summary>
		/// <param name="xpath">The xpath to be evaluated.</param>
		/// <returns>The result of the evaluation</returns>
		public object Evaluate(string xpath)
		{
			// The expression is compiled on every call and evaluated relative to DataNode with
			// this scope's namespace context.
			XPathExpression expr = XPathExpression.Compile(xpath);
			expr.SetContext(NamespaceManager);
			return  DataNode.Evaluate(expr);
		}

		/// <summary>
		/// Initialzes a child scope by a given xml node.
		/// </summary>
		/// <param name="data">An xml request for this scope.</param>
		public Scope Clone(XPathNavigator data)
		{
			// The child gets its own copy of the imported projects, so additions do not reach the
			// parent; its namespace manager is built lazily from the new node.
			Scope child = new Scope(data, variables);
			if (importedProjects != null && importedProjects.Count > 0)
			{
				child.importedProjects = new Dictionary<string, Project>(importedProjects);
			}
			
			return child;
		}

		/// <summary>
		/// Clone a scope.
		/// </summary>
		/// <returns>The cloned scope.</returns>
		public Scope Clone()
		{
			// Break and ReturnValue are not carried over: the child starts with false and null.
			Scope child = new Scope(this.DataNode, variables);
			
			if (importedProjects != null && importedProjects.Count > 0)
			{
				child.importedProjects = new Dictionary<string, Project>(importedProjects);
			}

			if (nsManager != null)
			{
				// The child's manager shares only the name table; prefixes added to the parent's
				// manager are not copied.
				child.nsManager = new XmlNamespaceManager(nsManager.NameTable);
			}
			
			return child;
		}
	}
}
