/*
 * Grants component licenses by checking serial numbers against certificates in the current user's
 * personal store. GetLicense first accepts a key saved in the license context if IsKeyValid finds
 * that key in the store. Otherwise it reads a .lic signature file beside the type's module, and
 * IsSignatureValid tests each store serial against that signature with an embedded certificate's
 * public key. A key proven by the file is saved back into the context, so later calls take the
 * first path.
 */
using System.ComponentModel;
using System;
using System.Reflection;
using System.IO;
using JALLELIX.ESign;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;

namespace JALLELIX.ESign.WinControls
{
	public class LicenseProvider : System.ComponentModel.LicenseProvider
	{
		protected virtual bool IsSignatureValid(byte[] signature, out string key)
		{
			key = null;
			bool valid = false;

			if (signature != null)
			{
				IResourceService resources = ServiceContainer.Get<IResourceService>();
				if (resources != null)
				{
					X509Certificate2 certificate = new X509Certificate2((byte[])resources.GetObject("JALLELIX"));

					RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)certificate.PublicKey.Key;
					object hashAlgorithm = null;

					// The certificate's signature algorithm picks the hash: the two listed
					// identifiers map to SHA-1, and any other throws.
					switch (certificate.SignatureAlgorithm.Value)
					{
						case "1.3.14.3.2.26":
						case "1.2.840.113549.1.1.5":
							hashAlgorithm = new SHA1CryptoServiceProvider();
							break;
						default:
							throw new CryptographicException("Unknown hash algorithm" + certificate.SignatureAlgorithm.FriendlyName);
					}

					string[] allKeys = LicenseKey.GetAllAvailableKeys();

					foreach (string aKey in allKeys)
					{
						// A serial's UTF-8 bytes must match the file signature, and the first
						// serial that matches becomes the key.
						if (rsa.VerifyData(Encoding.UTF8.GetBytes(aKey), hashAlgorithm, signature))
						{
							key = aKey;
							valid = true;
							break;
						}
					}
				}
			}

			return valid;
		}

		protected virtual bool IsKeyValid(string key, Type type)
		{
			bool valid = false;

			if (key != null)
			{
				valid = LicenseKey.Check(key);
			}

			return valid;
		}

		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			License license = null;

			string serialNumber = null;

			if (instance is ILicensableObject)
			{
				serialNumber = ((ILicensableObject)instance).SerialNumber;
			}

			// check if licensed object is in runtime context with saved license key
			string contextLicenseKey = context.GetSavedLicenseKey(type, null);
			// An instance's own serial must equal the saved key, ignoring case; with no serial,
			// any saved key is tried.
			if (serialNumber == null || serialNumber.Equals(contextLicenseKey, StringComparison.InvariantCultureIgnoreCase))
			{
				if(contextLicenseKey != null && IsKeyValid(contextLicenseKey, type))
				{
					license = new License(this, contextLicenseKey);
				}
			}

			// check if licensed object is in designtime context with license file
			if(license == null)
			{
				// The file is named after the instance serial, or else the module name; for
				// example, C:\app\Sign.dll with no serial gives C:\app\Sign.lic.
				string licenseName = (serialNumber != null ? serialNumber : Path.GetFileNameWithoutExtension(type.Module.FullyQualifiedName));
				string directory = Path.GetDirectoryName(type.Module.FullyQualifiedName);

				string licenseFilePath = directory + @"\" + licenseName + ".lic";
				if (File.Exists(licenseFilePath))
				{
					byte[] signature = File.ReadAllBytes(licenseFilePath);

					string contentLicenseKey = null;
					if (IsSignatureValid(signature, out contentLicenseKey))
					{
						// A valid signature is still refused when it proves a different serial
						// from the one the instance asks for.
						if (serialNumber == null || serialNumber.Equals(contentLicenseKey, StringComparison.InvariantCultureIgnoreCase))
						{
							license = new License(this, contentLicenseKey);
							context.SetSavedLicenseKey(type, license.LicenseKey);
						}
					}
				}
			}

			return license;
		}
	}
}
