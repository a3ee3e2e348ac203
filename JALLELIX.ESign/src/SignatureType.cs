namespace JALLELIX.ESign
{
    using JALLELIX.Security.Cryptography;

    /// <summary>
    /// Specifies the level of an ESign <see cref="Signature"/>.
    /// </summary>
    /// <remarks>
    /// Each level has the number of the <see cref="SignatureForm"/> of the same name, because
    /// <see cref="Signature"/> casts the one into the other when it verifies. None sits below the
    /// basic level and means that the level is not known yet. The values are written to XML as
    /// integers.
    /// </remarks>
    public enum SignatureType
    {
        /// <summary>
        /// The level is not known yet.
        /// </summary>
        None = (int)SignatureForm.BasicSignature - 1,
        /// <summary>
        /// A signature with no signed attributes.
        /// </summary>
        BasicSignature = (int)SignatureForm.BasicSignature,
        /// <summary>
        /// A signature with signed attributes.
        /// </summary>
        AdvancedSignature = (int)SignatureForm.AdvancedSignature,
        /// <summary>
        /// An advanced signature with a signature timestamp.
        /// </summary>
        AdvancedSignatureWithTime = (int)SignatureForm.AdvancedSignatureWithTime,
        /// <summary>
        /// An advanced signature with complete validation references and their timestamp.
        /// </summary>
        ExtendedSignature = (int)SignatureForm.ExtendedSignature,
        /// <summary>
        /// An extended signature with an archive timestamp.
        /// </summary>
        ArchivalSignature = (int)SignatureForm.ArchivalSignature
    }
}
