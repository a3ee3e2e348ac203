namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Settings for creating a signature.
    /// </summary>
    public class SigningOptions
    {
        /// <summary>
        /// Gets or sets whether the signature is an advanced one: it then carries the signing
        /// certificate attribute, the content type and the message digest as signed attributes.
        /// </summary>
        public bool AdvancedSignature
        {
            get { return advancedSignature; }
            set { advancedSignature = value; }
        }

        /// <summary>
        /// Gets or sets which certificates go into the signed data. The default is the chain of
        /// the signer.
        /// </summary>
        public CertificateIncludeOption IncludeOption
        {
            get { return includeOption; }
            set { includeOption = value; }
        }

        private bool advancedSignature;

        private CertificateIncludeOption includeOption = CertificateIncludeOption.Chain;
    }
}
