/*
 * Declares an attributed Customer entity and checks what EntityHelper reads from its attributes:
 * identifier, fields, column types and nullability, along with id generation, property access by
 * name, and the list columns EntityListColumn builds.
 */
using System;
using JALLELIX.Entity;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class EntityTests
	{
		[Entity("Customers")]
		public class Customer
		{
			[EntityField("ID", ColumnType.Guid)]
			[EntityIdentifier]
			public Guid ID { get; set; }

			/// <summary>
			/// The third argument, true, is what AllowNulls reports for Name.
			/// </summary>
			[EntityField("Name", ColumnType.String, true)]
			public string Name { get; set; }

			[EntityField("Age", ColumnType.Int)]
			public int? Age { get; set; }

			/// <summary>
			/// Has no EntityField, so it is absent from the properties and the list columns, which
			/// leaves three of each.
			/// </summary>
			public string Note { get; set; }
		}

		[Fact]
		public void ReadsMetadataFromAttributes()
		{
			EntityInfo info = EntityHelper.GetTypeInfo(typeof(Customer));
			Assert.Equal("ID", info.Identifier.PropertyInfo.Name);
			// Keys come back sorted by name (Age, ID, Name), not in declaration order.
			Assert.Equal(new[] { "Age", "ID", "Name" }, new System.Collections.Generic.List<string>(info.Properties.Keys).ToArray());
			// A field declared as String is reported as VarChar, which TypeHelper maps back to
			// string.
			Assert.Equal(ColumnType.VarChar, info.Properties["Name"].Field.Type);
			Assert.Equal(typeof(string), TypeHelper.GetType(info.Properties["Name"].Field.Type));
			Assert.True(info.Properties["Name"].AllowNulls);

			Customer customer = new Customer();
			EntityHelper.GenerateNewId(customer);
			Assert.NotEqual(Guid.Empty, customer.ID);
			EntityHelper.SetProperty(customer, "Name", "Ada");
			Assert.Equal("Ada", EntityHelper.GetProperty(customer, "Name"));

			ListColumn[] columns = EntityListColumn.GetListColumns(typeof(Customer));
			Assert.Equal(3, columns.Length);
			ListColumn age = EntityListColumn.GetListColumn(typeof(Customer), "Age");
			// The column format is the class name, a dot and the property name.
			Assert.Equal("Customer.Age", age.Format);
			// The nullable int? property gives a list column typed as plain int.
			Assert.Equal(typeof(int), age.DataType);
		}
	}
}
