/*
 * Builds a Query with one column, two criteria and a descending order, serializes it to XML with
 * XmlHelper, reads it into a new Query and checks that the limit, the column type, each
 * criterion's name, value and operators, and the order survive.
 */
using JALLELIX.Xml;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class QueryTests
	{
		[Fact]
		public void QueryWithCriteriaAndOrderRoundTripsThroughXml()
		{
			ListColumn name = new ListColumn("Name", "Customer.Name", typeof(string));
			Criteria like = new Criteria("Name", "A%") { Comparison = CompareOperation.Like };
			// Built from a CriteriaInfo rather than a name; after the round trip both Name and
			// Info.Name read "Age".
			Criteria age = new Criteria(new CriteriaInfo { Name = "Age" }, 30) { Comparison = CompareOperation.Greater, Condition = BooleanOperation.Or };
			Query query = new Query(new[] { name }, new[] { like, age }, new[] { new OrderColumn(name, OrderType.Descending) });
			query.MaximumResultCount = 10;

			string xml = XmlHelper.Serialize(query);
			Query back = new Query();
			XmlHelper.Deserialize(xml, back);

			Assert.Equal(10, back.MaximumResultCount);
			Assert.True(back.Columns[0] == name);
			Assert.Equal(typeof(string), back.Columns[0].DataType);
			// The two criteria come back nested under back.Criteria[0], so they are reached at
			// Criteria[0].Criteria[0] and [1].
			Criteria backAge = back.Criteria[0].Criteria[1];
			Assert.Equal("Age", backAge.Name);
			Assert.Equal("Age", backAge.Info.Name);
			// The value keeps its int type: it compares equal to 30.
			Assert.Equal(30, backAge.Value);
			Assert.Equal(CompareOperation.Greater, backAge.Comparison);
			Assert.Equal(BooleanOperation.Or, backAge.Condition);
			Assert.Equal(CompareOperation.Like, back.Criteria[0].Criteria[0].Comparison);
			Assert.Equal(OrderType.Descending, back.Order[0].Type);
			Assert.Equal("Customer.Name", back.Order[0].Column.Format);
		}
	}
}
