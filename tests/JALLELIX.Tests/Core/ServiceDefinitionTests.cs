using System.IO;
using System.Web.Services.Description;
using System.Xml.Schema;
using JALLELIX.Xml;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class ServiceDefinitionTests
	{
		[Fact]
		public void EveryMessagePartOfTheDescriptionResolvesToASchemaElement()
		{
			ServiceDefinition definition = new ServiceDefinition("Quotes", "urn:quotes", "http://127.0.0.1/quotes");
			definition.AddMethod("Ping", typeof(string));
			definition.AddMethod("GetQuote", typeof(string)).AddParameter("day", typeof(int));

			ServiceDescription description = ServiceDescription.Read(new StringReader(definition.SaveAsString().TrimStart('\uFEFF')));
			XmlSchemaSet schemas = new XmlSchemaSet();
			schemas.Add(description.Types.Schemas[0]);
			schemas.Compile();

			Assert.Equal(4, description.Messages.Count);
			foreach (Message message in description.Messages)
				Assert.True(schemas.GlobalElements.Contains(message.Parts[0].Element), message.Name);
		}
	}
}
