namespace JALLELIX.ESign
{
    /// <summary>
    /// Specifies the result of verifying a <see cref="Signature"/>.
    /// </summary>
    /// <remarks>
    /// The values are written to XML as integers, and the viewer shows each one with the resource
    /// key "VerificationMessage_" and the member name.
    /// </remarks>
    public enum StatusType
    {
        /// <summary>
        /// The signature is not verified, or failed with a cryptography error of no known kind.
        /// </summary>
        Unknown,
        /// <summary>
        /// The signature and its certificates are valid.
        /// </summary>
        Valid,
        /// <summary>
        /// The signature does not match the signed content.
        /// </summary>
        Invalid,
        /// <summary>
        /// The timestamp, OCSP or CRL server could not be reached.
        /// </summary>
        ConnectionFailed,
        /// <summary>
        /// A certificate of the chain is revoked.
        /// </summary>
        CertificateRevoked,
        /// <summary>
        /// A certificate of the chain had expired at the signing time.
        /// </summary>
        CertificateExpired,
        /// <summary>
        /// A certificate of the chain was not yet valid at the signing time.
        /// </summary>
        CertificateNotYetValid,
        /// <summary>
        /// An issuer certificate of the chain is neither in the signature nor trusted.
        /// </summary>
        IssuerNotFound,
        /// <summary>
        /// The signed content is detached and was not given.
        /// </summary>
        DataSourceNotSet,
        /// <summary>
        /// The signature or one of its attributes failed a validation rule.
        /// </summary>
        ValidationFailed,
        /// <summary>
        /// A certificate's signature does not verify with its issuer's key.
        /// </summary>
        CertificateInvalid,
        /// <summary>
        /// An error that is not a cryptography error.
        /// </summary>
        UnknownError
    }
}
