namespace JALLELIX.Windows.Forms.Designer.XmlScript.Tasks
{
	/// <summary>
	/// Summary description for XPathPropertySpec.
	/// </summary>
	public class XPathPropertySpec: JALLELIX.PropertyBag.PropertySpec
	{
		/// <summary>
		/// Value type is always string; the XPath text is stored unparsed.
		/// </summary>
		public XPathPropertySpec(string name):
			base(name, typeof(string))
		{
		}
	}
}
