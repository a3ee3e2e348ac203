namespace JALLELIX.Security.Cryptography
{
    /// <summary>
    /// Settings for adding the complete certificate and revocation references (and values) to a
    /// signature.
    /// </summary>
    public class CompleteVerificationOptions
    {
        /// <summary>
        /// Gets or sets whether only the references are added, without the certificate and
        /// revocation values.
        /// </summary>
        public bool ReferencesOnly
        {
            get { return referencesOnly; }
            set { referencesOnly = value; }
        }

        /// <summary>
        /// Gets or sets whether CRLs are downloaded for each certificate of the chain.
        /// </summary>
        public bool UseCRL
        {
            get { return useCRL; }
            set { useCRL = value; }
        }

        /// <summary>
        /// Gets or sets whether OCSP responses are requested for each certificate of the chain.
        /// </summary>
        public bool UseOCSP
        {
            get { return useOCSP; }
            set { useOCSP = value; }
        }

        /// <summary>
        /// Gets or sets whether the OCSP requests are signed.
        /// </summary>
        public bool SignOcspRequest
        {
            get { return signOcspRequest; }
            set { signOcspRequest = value; }
        }

        /// <summary>
        /// Gets or sets the url of the timestamp server asked for the signature timestamp.
        /// </summary>
        public string TimestampServerUrl
        {
            get { return timestampServerUrl; }
            set { timestampServerUrl = value; }
        }

        /// <summary>
        /// Gets or sets the policy object identifier sent to the timestamp server.
        /// </summary>
        public string TsaPolicyOid
        {
            get { return tsaPolicyOid; }
            set { tsaPolicyOid = value; }
        }

        /// <summary>
        /// Gets or sets the user name for the timestamp server.
        /// </summary>
        public string TimestampUsername
        {
            get { return timestampUsername; }
            set { timestampUsername = value; }
        }

        /// <summary>
        /// Gets or sets the password for the timestamp server.
        /// </summary>
        public string TimestampPassword
        {
            get { return timestampPassword; }
            set { timestampPassword = value; }
        }

        private bool referencesOnly;
        private bool useCRL;
        private bool useOCSP;
        private bool signOcspRequest;
        private string timestampServerUrl;
        private string tsaPolicyOid;
        private string timestampUsername = "";
        private string timestampPassword = "";
    }
}
