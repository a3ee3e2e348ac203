using System.Xml.Schema;

namespace JALLELIX.Windows.Forms.Xml.Schema
{
	/// <summary>
	/// Holds the XML schema of the data a script works on, so the designer's XPath pickers can
	/// offer its nodes.
	/// </summary>
	public class XmlSchemaService : IService
	{
		/// <summary>
		/// Gets or sets the schema; null when the data has none.
		/// </summary>
		public XmlSchema XmlSchema { get; set; }
	}
}
