using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// Grants a licence to an <see cref="ILicensableObject"/> when its licence folder holds a licence
	/// file for its certificate that verifies, has started, has not ended and grants the features
	/// the object needs.
	/// </summary>
	/// <remarks>
	/// A licence file is an XML document whose root holds Subject, SerialNumber (the licensed
	/// certificate's serial number in hexadecimal), the optional StartDate and EndDate, Features
	/// (the granted flags as an integer) and an enveloped XML signature over the whole document.
	/// The signature must verify with the licence certificate, the resource "JALLELIX".
	/// </remarks>
	public class LicenseProvider : System.ComponentModel.LicenseProvider
	{
		private const string LICENSE_CERTIFICATE = "JALLELIX";
		private const string FIELD_SUBJECT = "Subject";
		private const string FIELD_SERIALNUMBER = "SerialNumber";
		private const string FIELD_STARTDATE = "StartDate";
		private const string FIELD_ENDDATE = "EndDate";
		private const string FIELD_FEATURES = "Features";

		/// <summary>
		/// Returns the licence of the first licence file for the object's certificate that passes
		/// every check, or null when the folder has no licence for it. When licences for the
		/// certificate exist but none passes, the failure of the first one is thrown
		/// (<see cref="LicenseNotStartedException"/>, <see cref="LicenseExpiredException"/> or
		/// <see cref="LicenseFeaturesException"/>), whatever allowExceptions says.
		/// </summary>
		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			ILicensableObject licensable = instance as ILicensableObject;
			if (licensable == null || licensable.Certificate == null || !Directory.Exists(licensable.LicenseFolder))
			{
				return null;
			}

			string serialNumber = GetSerialNumber(licensable);
			LicenseException failure = null;

			foreach (string file in Directory.GetFiles(licensable.LicenseFolder, "*.lic"))
			{
				LicenseBag bag;
				try
				{
					ValidateLicense(licensable.LicenseFolder, File.ReadAllBytes(file), out bag);
				}
				catch (Exception)
				{
					// A file that cannot be read or does not verify grants nothing.
					continue;
				}

				if (!string.Equals(bag.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}

				bag.Tag = file;
				try
				{
					CheckTerms(type, licensable, bag);
					return new CertificateLicense(serialNumber, bag);
				}
				catch (LicenseException ex)
				{
					if (failure == null)
					{
						failure = ex;
					}
				}
			}

			if (failure != null)
			{
				throw failure;
			}

			return null;
		}

		/// <summary>
		/// Checks the licence's dates against the current local time and its features against the
		/// ones the object needs; a missing feature is reported by its own flag.
		/// </summary>
		private static void CheckTerms(Type type, ILicensableObject licensable, LicenseBag bag)
		{
			DateTime now = DateTime.Now;

			if (bag.StartDate.HasValue && now < bag.StartDate.Value)
			{
				throw new LicenseNotStartedException(type, licensable, bag.StartDate.Value);
			}

			if (bag.EndDate.HasValue && now > bag.EndDate.Value)
			{
				throw new LicenseExpiredException(type, licensable, bag.EndDate.Value);
			}

			int missing = licensable.Features & ~bag.Features;
			if (missing != 0)
			{
				if (licensable.FeaturesEnumType != null)
				{
					foreach (object value in Enum.GetValues(licensable.FeaturesEnumType))
					{
						int flag = Convert.ToInt32(value);
						if (flag != 0 && (missing & flag) == flag)
						{
							throw new LicenseFeaturesException(type, licensable, flag);
						}
					}
				}

				throw new LicenseFeaturesException(type, licensable, missing);
			}
		}

		/// <summary>
		/// Verifies a licence file and returns what it grants.
		/// </summary>
		/// <param name="folder">The licence folder the file belongs to.</param>
		/// <param name="data">The contents of the licence file.</param>
		/// <param name="license">The verified licence.</param>
		/// <exception cref="LicenseException">The file is not a licence, is not signed over its whole
		/// contents, the licence certificate is not available, or the signature does not verify.</exception>
		/// <exception cref="XmlException">The file is not XML.</exception>
		public static void ValidateLicense(string folder, byte[] data, out LicenseBag license)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.XmlResolver = null;
			using (MemoryStream stream = new MemoryStream(data))
			{
				document.Load(stream);
			}

			XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
			if (signatures.Count != 1)
			{
				throw new LicenseException(typeof(LicenseProvider), null, "The licence is not signed.");
			}

			SignedXml signedXml = new SignedXml(document);
			signedXml.LoadXml((XmlElement)signatures[0]);

			// Only a signature over the whole document covers the fields read below.
			if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
			{
				throw new LicenseException(typeof(LicenseProvider), null, "The licence signature does not cover the licence.");
			}

			X509Certificate2 certificate = GetLicenseCertificate();
			if (certificate == null)
			{
				throw new LicenseException(typeof(LicenseProvider), null, "The licence certificate is not available.");
			}

			if (!signedXml.CheckSignature(certificate, true))
			{
				throw new LicenseException(typeof(LicenseProvider), null, "The licence signature does not verify.");
			}

			XmlElement root = document.DocumentElement;
			string startDate = GetField(root, FIELD_STARTDATE);
			string endDate = GetField(root, FIELD_ENDDATE);
			string features = GetField(root, FIELD_FEATURES);

			license = new LicenseBag(
				GetField(root, FIELD_SUBJECT),
				GetField(root, FIELD_SERIALNUMBER),
				startDate == null ? (DateTime?)null : XmlConvert.ToDateTime(startDate, XmlDateTimeSerializationMode.Local),
				endDate == null ? (DateTime?)null : XmlConvert.ToDateTime(endDate, XmlDateTimeSerializationMode.Local),
				features == null ? 0 : XmlConvert.ToInt32(features));
		}

		/// <summary>
		/// Asks the licence service at url for the licence issued earlier for the object's
		/// certificate, and saves it in the licence folder as "serial number.lic" once it verifies
		/// and names that certificate. A refusal of the service is thrown.
		/// </summary>
		public static void CheckOldLicense(string url, ILicensableObject licensable)
		{
			if (licensable == null)
			{
				throw new ArgumentNullException("licensable");
			}

			byte[] data;
			using (LicenseServiceClient client = new LicenseServiceClient())
			{
				client.Url = url;
				data = client.CheckOldLicense(licensable.Certificate.GetEncoded());
			}

			if (data == null || data.Length == 0)
			{
				return;
			}

			LicenseBag bag;
			ValidateLicense(licensable.LicenseFolder, data, out bag);

			string serialNumber = GetSerialNumber(licensable);
			if (!string.Equals(bag.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase))
			{
				throw new LicenseException(typeof(LicenseProvider), licensable, "The licence is issued for another certificate.");
			}

			File.WriteAllBytes(Path.Combine(licensable.LicenseFolder, serialNumber + ".lic"), data);
		}

		/// <summary>
		/// Returns what a licence granted by this provider holds.
		/// </summary>
		public static LicenseBag GetLicenseInformation(System.ComponentModel.License license)
		{
			CertificateLicense certificateLicense = license as CertificateLicense;
			if (certificateLicense == null)
			{
				throw new ArgumentException("The licence was not granted by this provider.", "license");
			}

			return certificateLicense.Bag;
		}

		/// <summary>
		/// Returns the licence certificate from the resources, or null when they do not hold it.
		/// </summary>
		private static X509Certificate2 GetLicenseCertificate()
		{
			IResourceService resources = ServiceContainer.Get<IResourceService>();
			byte[] raw = resources == null ? null : resources.GetObject(LICENSE_CERTIFICATE) as byte[];

			return raw == null ? null : new X509Certificate2(raw);
		}

		private static string GetSerialNumber(ILicensableObject licensable)
		{
			return new X509Certificate2(licensable.Certificate.GetEncoded()).SerialNumber;
		}

		private static string GetField(XmlElement root, string name)
		{
			XmlElement field = root[name];
			return field == null ? null : field.InnerText;
		}
	}
}
