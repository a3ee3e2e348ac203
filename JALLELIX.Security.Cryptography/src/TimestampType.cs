namespace JALLELIX.Security.Cryptography
{
	/// <summary>
	/// Specifies a timestamp type.
	/// </summary>
	public enum TimestampType
	{
		/// <summary>
		/// Timestamped content.
		/// </summary>
		Content,
		/// <summary>
		/// Timestamped signature.
		/// </summary>
		Signature,
		/// <summary>
		/// Extended-type-1.
		/// </summary>
		/// <remarks>
		/// The certificate/CRL refs attribute value is calculated over:
		/// 1) signature and signature time-stamp AND
		/// 2) the complete certificate path for all certificates present in the
		/// KeyInfo element.
		/// A <see cref="System.Security.Cryptography.CryptographicException"/> will be thrown if the certificate 
		/// containing the key is not present.
		/// </remarks>
		ExtendedType1,
		/// <summary>
		/// Extended-type-2.
		/// </summary>
		/// <remarks>
		/// The certificate/CRL refs attribute value is calculated over:
		/// 1) signature and signature tiem-stamp AND
		/// 2) only those certificates that are not already in the validation data
		/// which are those certificates contained in the signature.
		/// </remarks>
		ExtendedType2,
		/// <summary>
		/// Timestamp archive.
		/// </summary>
		Archive,
		/// <summary>
		/// XAdES signed timestamp.
		/// </summary>
		XAdESSigned,
		/// <summary>
		/// XAdES unsigned timestamp.
		/// </summary>
		XAdESUnsigned,
		/// <summary>
		/// Signature timestamp: the same as <see cref="Signature"/>.
		/// </summary>
		SignatureTimestamp = Signature,
		/// <summary>
		/// Archive timestamp: the same as <see cref="Archive"/>.
		/// </summary>
		ArchiveTimestamp = Archive,
		/// <summary>
		/// Timestamp over the signature, its timestamps and the complete references: the same as <see cref="ExtendedType1"/>.
		/// </summary>
		CompleteCertificateRefTimestamp = ExtendedType1,
		/// <summary>
		/// Timestamp over the complete references only: the same as <see cref="ExtendedType2"/>.
		/// </summary>
		CompleteRevocationRefTimestamp = ExtendedType2,
		/// <summary>
		/// The timestamp added to a long-term signature after its complete references: the same as <see cref="ExtendedType1"/>.
		/// </summary>
		TstInfo = ExtendedType1
	}
}
