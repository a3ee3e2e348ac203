using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks
{
	/// <summary>
	/// Provides an expression for retrieving a property from an object.
	/// </summary>
	[Serializable]
	public class GetPropertyTask : TaskCollection, ITask, IXmlSerializable
	{
		private string member;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public GetPropertyTask(Project project) : base("GetProperty", project)
		{
		}

		/// <summary>
		/// Member name to use. This is the property name when calling the Execute method.
		/// </summary>
		public string Member
		{
			get { return member; }
			set { member = value; }
		}

		/// <summary>
		/// Executes task
		/// </summary>
		public object Execute(Scope scope)
		{
			if (scope == null)
			{
				throw new ArgumentNullException("scope");
			}
			// Children run in order until one returns a non-null value; the property is read from
			// that object alone, and any children after it are not run.
			foreach (ITask task in this)
			{
				object taskResult = task.Execute(scope);
				if (taskResult != null)
				{
					// The property is looked up by name on the runtime type with default binding,
					// so it must be public. A missing member throws MissingMethodException.
					return taskResult.GetType().InvokeMember(member, BindingFlags.GetProperty, null, taskResult, null, CultureInfo.InvariantCulture);
				}
			}
			return null;
		}

		#region Xml Serialization
		protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
		{
			writer.WriteAttributeString("Member", member);
			base.XmlCompileCore(writer, options);
		}

		protected override void XmlParseCore(XPathNavigator xmlNavigator)
		{
			member = xmlNavigator.GetAttribute("Member", "");
			base.XmlParseCore(xmlNavigator);
		}
		#endregion

	}
}
