/*
 * Signing event data that can be cancelled through CancelEventArgs and carries the license
 * features passed in at construction, exposed as read-only.
 */
using JALLELIX.Xml;
using JALLELIX.ESign.License;
using System.Windows.Forms;
using System.ComponentModel;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
    public class SigningEventArgs : CancelEventArgs
    {
        LicenseFeatures features;

        /// <summary>
        /// Defaults to LicenseFeatures.None and to not cancelled.
        /// </summary>
        public SigningEventArgs()
            : this(LicenseFeatures.None)
        {
        }

        public SigningEventArgs(LicenseFeatures features)
            : this(false, features)
        {
        }

        public SigningEventArgs(bool cancel, LicenseFeatures features)
            : base(cancel)
        {
            this.features = features;
        }

        public LicenseFeatures Features
        {
            get
            {
                return features; 
            }
        }
    }
}
