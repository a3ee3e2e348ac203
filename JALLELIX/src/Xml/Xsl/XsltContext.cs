using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace JALLELIX.Xml.Xsl
{
	/// <summary>
	/// XPath context of a script scope: namespaces registered by the script, standard XPath
	/// functions only and no XPath variables (script variables are expanded before evaluation).
	/// </summary>
	public class XsltContext : System.Xml.Xsl.XsltContext
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XsltContext"/> class.
		/// </summary>
		/// <param name="table">The name table of the document the expressions run on.</param>
		public XsltContext(NameTable table)
			: base(table)
		{
		}

		public override bool Whitespace
		{
			get { return true; }
		}

		public override int CompareDocument(string baseUri, string nextbaseUri)
		{
			return string.CompareOrdinal(baseUri, nextbaseUri);
		}

		public override bool PreserveWhitespace(XPathNavigator node)
		{
			return true;
		}

		public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] ArgTypes)
		{
			return null;
		}

		public override IXsltContextVariable ResolveVariable(string prefix, string name)
		{
			return null;
		}
	}
}
