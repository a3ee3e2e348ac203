/*
 * Checks the metadata EntityHelper reads from the Member, Company and Log entity types, and the
 * range that Discount.Rate accepts.
 */
using JALLELIX.Entity;
using JALLELIX.Evnotia;
using Xunit;

namespace JALLELIX.Tests.EvnotiaModel
{
	public class EntityTests
	{
		[Fact]
		public void EntityHelperListsFieldsAndIdentifier()
		{
			EntityInfo member = EntityHelper.GetTypeInfo(typeof(Member));
			Assert.Equal("ID", member.Identifier.PropertyInfo.Name);
			Assert.False(member.Properties["Email"].AllowNulls);
			Assert.True(member.Properties["Surname"].AllowNulls);
			Assert.Equal(ColumnType.Boolean, member.Properties["Disabled"].Field.Type);
			Assert.True(member.Properties.ContainsKey("Credits"));

			EntityInfo company = EntityHelper.GetTypeInfo(typeof(Company));
			Assert.Equal("ID", company.Identifier.PropertyInfo.Name);
			Assert.Equal("TaxNumber", company.Properties["TaxNumber"].Field.Field);

			EntityInfo log = EntityHelper.GetTypeInfo(typeof(Log));
			// Log declares no identifier, so Identifier is null rather than an empty entry.
			Assert.Null(log.Identifier);
			// The keys are expected in exactly this alphabetical order.
			Assert.Equal(new[] { "ApplicationType", "Date", "Description", "Type", "Username" }, log.Properties.Keys);
			Assert.Equal(ColumnType.Integer, log.Properties["Type"].Field.Type);
		}

		[Fact]
		public void DiscountRateOutsidePercentIsRefused()
		{
			Discount discount = new Discount();
			discount.Rate = 100;
			// Both 101 and -1 throw, and the following check shows that a refused set leaves the
			// earlier 100 in place.
			Assert.Throws<System.InvalidOperationException>(() => discount.Rate = 101);
			Assert.Throws<System.InvalidOperationException>(() => discount.Rate = -1);
			Assert.Equal(100, discount.Rate);
		}
	}
}
