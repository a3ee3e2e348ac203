/*
 * Writes an XML configuration with pricing and timestamp sections to a temp file and opens it
 * through ConfigurationManager. The tests then check the values those sections read and compute.
 */
using System.Configuration;
using System.IO;
using JALLELIX.Evnotia;
using JALLELIX.Evnotia.Configuration;
using Xunit;

namespace JALLELIX.Tests.EvnotiaModel
{
	public class ConfigurationTests
	{
		/// <summary>
		/// Three unit price bands (1–9, 10–49, 50–99) and a credit cost for each operation.
		/// </summary>
		const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""pricing"" type=""JALLELIX.Evnotia.Configuration.PriceSection, JALLELIX.Evnotia"" />
    <section name=""timestamp"" type=""JALLELIX.Evnotia.Configuration.TimestampSection, JALLELIX.Evnotia"" />
  </configSections>
  <pricing defaultCredits=""7"">
    <units>
      <unit min=""1"" max=""9"" value=""5"" />
      <unit min=""10"" max=""49"" value=""4.5"" />
      <unit min=""50"" max=""99"" value=""4"" />
    </units>
    <credits>
      <credit operation=""Signature"" value=""2"" />
      <credit operation=""Timestamp"" value=""1"" />
      <credit operation=""Download"" value=""3"" />
    </credits>
  </pricing>
  <timestamp server=""http://127.0.0.1:8318/tsa"" username=""tsa-user"" password=""tsa-pass"" />
</configuration>";

		/// <summary>
		/// Each call writes a new randomly named file, so no two opens share one.
		/// </summary>
		static System.Configuration.Configuration Open()
		{
			string path = Path.Combine(Path.GetTempPath(), "evnotiamodel-" + Path.GetRandomFileName() + ".config");
			File.WriteAllText(path, Config);
			ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = path };
			return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
		}

		[Fact]
		public void PriceSectionComputesCreditsAndCost()
		{
			PriceSection price = (PriceSection)Open().GetSection("pricing");

			Assert.Equal(7, price.DefaultCredits);
			Assert.Equal(1, price.CalculateCredits(OperationType.Timestamp));
			// The flags add up their credits: Signature 2 + Timestamp 1 = 3.
			Assert.Equal(3, price.CalculateCredits(OperationType.Signature | OperationType.Timestamp));
			// None matches no credit entry, so the sum is 0.
			Assert.Equal(0, price.CalculateCredits(OperationType.None));
			// 12 lies in the 10–49 band at 4.5 each: 12 × 4.5 = 54.
			Assert.Equal(54m, price.CalculateCost(12));
			// 100 is above every band's max of 99, and the expected 500 is 100 × 5, the first
			// band's value.
			Assert.Equal(500m, price.CalculateCost(100));
		}

		[Fact]
		public void TimestampSectionReadsServerAndCredentials()
		{
			TimestampSection section = (TimestampSection)Open().GetSection("timestamp");

			Assert.Equal("http://127.0.0.1:8318/tsa", section.Server);
			Assert.Equal("tsa-user", section.UserName);
			Assert.Equal("tsa-pass", section.Password);
		}
	}
}
