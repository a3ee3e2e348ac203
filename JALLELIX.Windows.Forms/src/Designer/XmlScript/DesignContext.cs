/*
 * Holds the state of one designer session: the service site and project passed in at construction,
 * and an XML document set later. The document is either generated from a schema or taken from an
 * existing document.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using JALLELIX.Windows.Forms.Designer;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class DesignContext
	{
		ServiceSite services;
		XmlDocument document;
		Project project;

		internal DesignContext(ServiceSite services, Project project)
		{
			this.services = services;
			this.project = project;
		}

		public ServiceSite Services
		{
			get { return services; }
		}

		/// <summary>
		/// Null until one of the InitializeXmlSchema overloads has run.
		/// </summary>
		public XmlDocument Document
		{
			get { return document; }
		}

		public void InitializeXmlSchema(XmlSchema schema)
		{
			if (schema == null)
				throw new ArgumentNullException("schema");

			// Each call replaces any earlier document with a new one holding XML generated from
			// the schema.
			document = new XmlDocument();
			using (XmlWriter writer = document.CreateNavigator().AppendChild())
				XmlHelper.GenerateXml(schema, writer);
		}

		public void InitializeXmlSchema(XmlDocument doc)
		{
			document = doc;
		}

		public Project Project
		{
			get { return project; }
			// The held instance is never replaced: the value is serialized and deserialized into
			// it, so earlier references see the new content.
			set { XmlHelper.Deserialize(XmlHelper.Serialize(value), project); }
		}
	}
}
