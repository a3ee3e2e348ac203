using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Writes a given text to debug writer. (File, Console, Debug.Write etc.)
	/// </summary>
	[Serializable]
	public class DebugOutputTask : ITask, IXmlSerializable
	{
		private Project project;
		private string text;

		/// <summary>
		/// default constructor
		/// </summary>
		public DebugOutputTask(Project project)
		{
			this.project = project;
		}

		#region ITask Members
		/// <summary>
		/// Text value to write
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Executes task
		/// </summary>
		public object Execute(Scope scope) {
			if(scope == null) {
				throw new ArgumentNullException("scope");
			}

			// The text is resolved through the scope before it is written, so variables in it are
			// replaced; project.Debug receives the resolved object, which may be something other
			// than a string.
			object result = scope.FinalValue(text);
			project.Debug(result);
			return null;
		}
		#endregion

		#region IXmlSerializable Members
		/// <summary>
		/// Compiles task with all its variables as an XML element
		/// </summary>
		public void XmlCompile(XmlWriter writer, XmlSerializationOptions options)
		{
			if (writer == null)
			{
				throw new System.ArgumentNullException("writer");
			}
			writer.WriteStartElement("DebugOutput");
			writer.WriteAttributeString("Text", text);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Parses task with all its values
		/// </summary>
		public void XmlParse(XPathNavigator xmlNavigator)
		{
			if (xmlNavigator == null)
			{
				throw new System.ArgumentNullException("xmlNavigator");
			}
			this.text = xmlNavigator.GetAttribute("Text", "");
		}
		#endregion
	}
}
