/*
 * Exercises the XmlHelper functions in a single test. It covers serializing a script project with
 * formatting options, cloning it, and indenting raw XML. It also infers a schema from a sample,
 * generates a sample back from that schema, updates a schema's default values from a document, and
 * strips namespaces while copying a reader to a writer.
 */
using System.Xml;
using System.Xml.Schema;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class XmlHelperTests
	{
		[Fact]
		public void SerializesFormatsAndGeneratesSchema()
		{
			Project project = ScriptProjectTests.Load("<Project><SetVariable Name='$(a)'><Value>x\ty</Value></SetVariable></Project>");

			string formatted = XmlHelper.Serialize(project, XmlSerializationOptions.Formatted | XmlSerializationOptions.OmitXmlDeclaration);
			// The Formatted option indents children by two spaces; line endings are normalized
			// first, so this check holds on any platform.
			Assert.Contains(">\n  <SetVariable", formatted.Replace("\r\n", "\n"));
			Assert.Contains("x\ty", formatted);
			// ReplaceTab removes the tab that remains in the value above when the option is not
			// given.
			string replaced = XmlHelper.Serialize(project, XmlSerializationOptions.Formatted | XmlSerializationOptions.ReplaceTab);
			Assert.DoesNotContain("\t", replaced);

			Project clone = XmlHelper.CloneObject(project);
			Assert.Equal(XmlHelper.Serialize(project), XmlHelper.Serialize(clone));

			Assert.Equal("<a>\n  <b />\n</a>", XmlHelper.FormatXml("<a><b/></a>").Replace("\r\n", "\n"));

			// The schema is inferred from this sample; the generated document must keep its root,
			// the repeated child and the attribute.
			XmlSchema schema = XmlHelper.GenerateSchema("<order id='1'><line>2</line><line>3</line></order>");
			string sample = XmlHelper.GenerateXml(schema);
			XmlDocument document = new XmlDocument();
			document.LoadXml(sample);
			Assert.Equal("order", document.DocumentElement.Name);
			Assert.NotNull(document.DocumentElement.SelectSingleNode("line"));
			Assert.NotNull(document.DocumentElement.Attributes["id"]);

			// Default values taken from the sample keep their markup characters as text.
			XmlSchema note = XmlHelper.GenerateSchema("<note><text/></note>");
			document.LoadXml("<note by='Tom &amp; Jerry'><text>1 &lt; 2</text></note>");
			// The document's values become the schema's defaults, so the sample generated next
			// carries "Tom & Jerry" and "1 < 2" as plain text.
			XmlHelper.UpdateSchema(document.DocumentElement.CreateNavigator(), (XmlSchemaElement)note.Items[0]);
			document.LoadXml(XmlHelper.GenerateXml(note));
			Assert.Equal("Tom & Jerry", document.DocumentElement.GetAttribute("by"));
			Assert.Equal("1 < 2", document.DocumentElement.SelectSingleNode("text").InnerText);

			System.IO.StringWriter cleared = new System.IO.StringWriter();
			using (XmlReader input = XmlReader.Create(new System.IO.StringReader("<a xmlns='urn:a' xmlns:p='urn:p'><p:b c='1'/></a>")))
			using (XmlWriter output = XmlWriter.Create(cleared, new XmlWriterSettings { OmitXmlDeclaration = true }))
				XmlHelper.ClearAllNameSpaces(input, output);
			// Both the default and the prefixed namespace are dropped, while local names and
			// attributes are kept.
			Assert.Equal("<a><b c=\"1\" /></a>", cleared.ToString());
		}
	}
}
