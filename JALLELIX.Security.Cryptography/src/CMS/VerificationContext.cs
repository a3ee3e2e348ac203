using System;
using System.Collections;
using System.Collections.Generic;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.CMS
{
    /// <summary>
    /// Specifies a context that determines whether the current instance are authentic and has not been modified (or not).
    /// </summary>
    internal class VerificationContext
    { 
        #region Members

        private DateTime? signingTime;
        private VerificationOptions options;
        private CMSSignedData signedData;

        private X509CertificateCollectionStore certificates;

        private SignerIdentifier signerId;
        private X509Certificate signingCertificate;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationContext"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="signedData">The signed data.</param>
        /// <param name="signerId">The signer id.</param>
        public VerificationContext(VerificationOptions options, CMSSignedData signedData, SignerIdentifier signerId)
        {
            this.options = options;
            this.signedData = signedData;
            this.signerId = signerId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the reference signing time.
        /// </summary>
        /// <value>The signing time.</value>
        public DateTime? SigningTime 
        {
            get { return signingTime; }
            set { signingTime = value; }
        }

        /// <summary>
        /// Gets the verification options.
        /// </summary>
        /// <value>The options.</value>
        public VerificationOptions Options
        {
            get { return options; }
        }

        /// <summary>
        /// Gets or sets the signeddata to verify.
        /// </summary>
        /// <value>The signed data.</value>
        public CMSSignedData SignedData
        {
            get { return signedData; }
            set { signedData = value; }
        }


        /// <summary>
        /// Gets the certificate store that contains the certificates within signeddata object.
        /// </summary>
        /// <value>The certificates.</value>
        public X509CertificateCollectionStore Certificates
        {
            get
            {
                // Built lazily and includes certificates nested in countersignatures and
                // timestamps. It stays null when no signed data is set.
                if (certificates == null)
                {
                    if (signedData != null)
                        certificates = signedData.ExtractAllCertificates();
                }

                return certificates;
            }
        }

        /// <summary>
        /// Gets the signing certificate.
        /// </summary>
        /// <value>The signing cert.</value>
        public X509Certificate SigningCertificate
        {
            get
            {
                // A null result is not cached, so every later read searches again until a
                // certificate is found.
                if (signingCertificate == null)
                {
                    // find the certificate of the signer
                    SignerSelector selector = new SignerSelector(signerId);
                    signingCertificate = LocateCertificate(selector, false);
                }

                return signingCertificate;
            }
            set
            {
                signingCertificate = value;
            }
        }

        #endregion

        #region Verification Context Methods

        /// <summary>
        /// Locates the issuer certificate of the specified certificate.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        public X509Certificate LocateIssuer(X509Certificate certificate)
        {
            // A missing issuer is always reported by throwing, because the lookup passes false and
            // the exception comes from here.
            X509CertStoreSelector issuerSelector = X509StoreUtil.GetIssuerSelector(certificate);

            X509Certificate certificateIssuer = LocateCertificate(issuerSelector, false);

            if (certificateIssuer == null)
                throw new IssuerNotFoundException(LocalizedStrings.IssuerCertificateNotFound);

            return certificateIssuer;
        }

        /// <summary>
        /// Locates the certificate of the specified selector,
        /// </summary>
        /// <param name="selector">The selector.</param>
        /// <param name="throwException">if set to <c>true</c> an exception will be thrown when the certificate is not found.</param>
        public X509Certificate LocateCertificate(X509CertStoreSelector selector, bool throwException)
        {
            // look in store, this is the default behaviour since the certificate
            // of the signer must included in PKCS#7 when signing (not embedding).
            IList<X509Certificate> matches;

            // The search order is the certificates embedded in the signature, then trusted
            // certificates, then the request callback; the first match wins.
            if ((matches = Certificates.GetMatches(selector)).Count > 0)
                return matches[0];
            
            // check trusted certificates,
            if ((matches = options.TrustedCertificates.GetMatches(selector)).Count > 0)
                return matches[0];

            // request certificate
            return options.RequestCertificate(this, selector, throwException);
        }

        #endregion
    }
}
