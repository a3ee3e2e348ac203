/*
 * Holds the settings for verifying signatures: the expected form, whether TSP extended key usage
 * criticality is ignored, and the trusted certificates. When verification needs a certificate, CRL
 * or OCSP response, it calls a Request method, which raises the matching event so a subscriber can
 * supply the object through a ref argument.
 */
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ocsp;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography
{
    public class VerificationOptions
    {
        public SignatureForm Form
        {
            get { return form; }
            set { form = value; }
        }

        public bool IgnoreTSPExtendedKeyUsageCriticality
        {
            get { return ignoreTSPExtendedKeyUsageCriticality; }
            set { ignoreTSPExtendedKeyUsageCriticality = value; }
        }

        /// <summary>
        /// Created empty on first read, so the getter never returns null; setting null makes the
        /// next read create a fresh store.
        /// </summary>
        public X509CertificateCollectionStore TrustedCertificates 
        {
            get 
            {
                if (trustedCertificates == null)
                {
                    trustedCertificates = new X509CertificateCollectionStore();
                }
                return trustedCertificates;
            }
            set { trustedCertificates = value; }
        }

        #region Callbacks

        public event CertificateNeededHandler CertificateNeeded;

        /// <summary>
        /// Handlers share the ref argument, so with several subscribers the last assignment wins.
        /// If none supplies a certificate, null is returned unless throwException is set.
        /// </summary>
        protected internal X509Certificate RequestCertificate(object sender, X509CertStoreSelector selector, bool throwException)
        {
            X509Certificate cer = null;
            if (CertificateNeeded != null)
            {
                CertificateNeeded(sender, selector, ref cer);
            }

            if (cer == null & throwException)
            {
                throw new CryptographyException(LocalizedStrings.CertificateNotFound);
            }

            return cer;
        }

        public event CRLNeededHandler CrlNeeded;
        
        /// <summary>
        /// There is no flag here: a missing CRL always raises CRLException, including when nobody
        /// subscribes.
        /// </summary>
        protected internal X509Crl RequestCrl(object sender, CrlValidatedID id, X509Certificate certificate)
        {
            X509Crl crl = null;
            if (CrlNeeded != null)
                CrlNeeded(sender, id, certificate, ref crl);

            if (crl == null)
                throw new CRLException(LocalizedStrings.CRLNotFound);

            return crl;
        }

        public event OCSPResponseNeededHandler OCSPNeeded;

        /// <summary>
        /// Same rule as RequestCrl: with no response supplied, OCSPException is thrown.
        /// </summary>
        protected internal BasicOcspResponse RequestOcspResponse(object sender, OcspResponsesID id, X509Certificate certificate)
        {
            BasicOcspResponse response = null;
            if (OCSPNeeded != null)
                OCSPNeeded(sender, id, certificate, ref response);
            if (response == null)
                throw new OCSPException(LocalizedStrings.OCSPNotFound);
            return response;
        }
        #endregion

        public VerificationOptions WrapForm(SignatureForm form)
        {
            // Reading TrustedCertificates creates the store if needed, so the original and the
            // copy share one store. The copy gets the current handlers, so handlers added later to
            // either object are not seen by the other.
            return new VerificationOptions
                       {
                           Form = form,
                           CertificateNeeded = CertificateNeeded,
                           CrlNeeded = CrlNeeded,
                           OCSPNeeded = OCSPNeeded,
                           trustedCertificates = TrustedCertificates,
			    ignoreTSPExtendedKeyUsageCriticality = IgnoreTSPExtendedKeyUsageCriticality
                       };
        }

        private SignatureForm form;

        private bool ignoreTSPExtendedKeyUsageCriticality;

        private X509CertificateCollectionStore trustedCertificates;
    }
}
