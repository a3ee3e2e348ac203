/*
 * Round-trips every exception type in IApplication's assembly through BinaryFormatter and checks
 * that each keeps its type and message.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using JALLELIX.Evnotia;
using Xunit;

namespace JALLELIX.Tests.EvnotiaModel
{
	public class ExceptionTests
	{
		static T RoundTrip<T>(T value)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, value);
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}

		[Fact]
		public void ExceptionsSurviveSerialization()
		{
			Type[] types = typeof(IApplication).Assembly.GetTypes()
				.Where(t => typeof(Exception).IsAssignableFrom(t)).ToArray();
			// The count is fixed, so adding or removing an exception type fails the test until it
			// is updated.
			Assert.Equal(17, types.Length);
			foreach (Type type in types)
			{
				// Every type must have a constructor taking a single message string.
				Exception copy = RoundTrip((Exception)Activator.CreateInstance(type, "message of " + type.Name));
				Assert.IsType(type, copy);
				Assert.Equal("message of " + type.Name, copy.Message);
			}

			CreditCardException card = RoundTrip(new CreditCardException(CreditCardException.ErrorTypes.InsufficientFunds));
			Assert.Equal(CreditCardException.ErrorTypes.InsufficientFunds, card.Type);
			// The message comes from the error type alone, and both survive the round trip.
			Assert.Equal("Not sufficient funds", card.Message);
		}
	}
}
