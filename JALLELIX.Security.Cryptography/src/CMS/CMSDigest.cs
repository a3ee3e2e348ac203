namespace JALLELIX.Security.Cryptography.CMS {

    /// <summary>
    /// Represents a digest.
    /// </summary>
    public class CMSDigest {

        /// <summary>
        /// Algorithm OID as a string. The value and parameters are stored by reference, not copied.
        /// </summary>
        private string digestAlgorithm;
        /// <summary>
        /// Not set by the constructor. It stays null until given a value.
        /// </summary>
        private byte[] digestAlgorithmParams;
        private byte[] digestValue;

        /// <summary>
        /// Initializes a new instance of the CMSDigest class.
        /// </summary>
        /// <param name="digestAlgorithm"></param>
        /// <param name="digestValue"></param>
        public CMSDigest(
            string digestAlgorithm,
            byte[] digestValue) {
            this.digestAlgorithm = digestAlgorithm;
            this.digestValue = digestValue;
        }

        /// <summary>
        /// Gets the object identifier of the algorithm.
        /// </summary>
        public string DigestAlgorithm {
            get {
                return this.digestAlgorithm;
            }
            set {
                this.digestAlgorithm = value;
            }
        }

        /// <summary>
        /// Gets the parameters of the algorithm.
        /// </summary>
        public byte[] DigestAlgorithmParams {
            get {
                return this.digestAlgorithmParams;
            }
            set {
                this.digestAlgorithmParams = value;
            }
        }

        /// <summary>
        /// Gets the digest value.
        /// </summary>
        public byte[] DigestValue {
            get {
                return this.digestValue;
            }
            set {
                this.digestValue = value;
            }
        }
    }
}
