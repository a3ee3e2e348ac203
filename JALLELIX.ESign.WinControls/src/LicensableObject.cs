/*
 * Wraps a signing certificate and a requested feature set as the object the license provider
 * checks. CheckLicense first passes the object to the license server's old-license check when a
 * server address is set, logging any failure to the event log. It then validates through
 * LicenseManager, which finds the provider through the class attribute. Localized messages report
 * an unlicensed certificate, an expired or not yet started license, a missing feature, or a
 * license ending within 30 days. The result tells the caller whether the license is valid.
 */
using System;
using System.Text;
using JALLELIX.Security.Cryptography.X509;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using JALLELIX.ESign.License;
using System.ComponentModel;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    /// <summary>
    /// LicenseManager finds the provider type through this assembly-qualified name.
    /// </summary>
    [LicenseProviderAttribute("JALLELIX.ESign.License.LicenseProvider, JALLELIX.ESign.License")]
    public class LicensableObject : JALLELIX.ESign.License.ILicensableObject
    {
        private readonly X509Certificate certificate;
        private readonly LicenseFeatures features;
        private readonly string licenseServerUrl;

        /// <summary>
        /// Only the certificate is required; a null or empty server address just skips the server
        /// step.
        /// </summary>
        public LicensableObject(X509Certificate certificate, LicenseFeatures features, string licenseServerUrl)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            this.certificate = certificate;
            this.features = features;
            this.licenseServerUrl = licenseServerUrl;
        }

        #region ILicensableObject Members

        public X509Certificate Certificate
        {
            get { return certificate; }
        }

        /// <summary>
        /// License files are looked up in the application's base folder.
        /// </summary>
        public string LicenseFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public Type FeaturesEnumType
        {
            get { return typeof(LicenseFeatures); }
        }

        /// <summary>
        /// Given as an int so the provider can read the flags together with FeaturesEnumType.
        /// </summary>
        public int Features
        {
            get { return (int)features; }
        }

        public bool CheckLicense(System.Windows.Forms.IWin32Window parentWindow)
        {
            bool valid = false;

            if (string.IsNullOrEmpty(licenseServerUrl) == false)
            {
                try
                {
                    JALLELIX.ESign.License.LicenseProvider.CheckOldLicense(licenseServerUrl, this);
                }
                catch (Exception ex)
                {
                    // Server errors are only logged under the "eSign" source, so the local check
                    // below still runs.
                    System.Diagnostics.EventLog.WriteEntry("eSign", ex.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            try
            {
                System.ComponentModel.License license = null;
                // When IsValid throws one of the exceptions caught below, valid stays false and
                // only a message is shown.
                valid = LicenseManager.IsValid(typeof(LicensableObject), this, out license);
                if (valid)
                {
                    LicenseBag bag = JALLELIX.ESign.License.LicenseProvider.GetLicenseInformation(license);
                    if (bag.EndDate.HasValue)
                    {
                        // An end date 10.6 days away gives a TotalDays of 10.6, which is at most
                        // 30, so a warning shows "10" days.
                        TimeSpan remaining = bag.EndDate.Value.Subtract(DateTime.Now);
                        if (remaining.TotalDays <= 30)
                        {
                            var service = ServiceContainer.Get<IResourceService>();
                            MessageWindow.ShowLocalized(parentWindow, "", service.GetString("Warning_", "LicenseExpiring", (int)remaining.TotalDays),
                                "Warning_LicenseExpiring_Title", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else
                {
                    MessageWindow.ShowLocalized(parentWindow, "Error_", "CertificateNotLicensed", "CertificateNotLicensed_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (JALLELIX.ESign.License.LicenseExpiredException)
            {
                MessageWindow.ShowLocalized(parentWindow, "Error_", "LicenseExpired", "LicenseExpired_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (JALLELIX.ESign.License.LicenseNotStartedException)
            {
                MessageWindow.ShowLocalized(parentWindow, "Error_", "LicenseNotStarted", "LicenseNotStarted_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (JALLELIX.ESign.License.LicenseFeaturesException ex)
            {
                // The feature name builds the resource keys; a feature named X gives "LicenseX"
                // and "LicenseX_Title".
                string feature = Enum.GetName(typeof(LicenseFeatures), ex.Features);
                MessageWindow.ShowLocalized(parentWindow, "Error_", "License" + feature, "License" + feature + "_Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Exceptions of other types are not caught here and reach the caller.
            return valid;
        }

        #endregion
    }
}
