/*
 * Models one CMS signer as a node in a tree. A signature's subject is either the owning
 * CMSSignedData or a parent CMSSignature, so counter-signatures hang below their parent and
 * GetSignedData walks upward to the root. Signing runs AddSignerCertificate, then
 * UpdateSignedAttributes, then a key signature over either the DER signed-attribute set or the raw
 * subject digest. Verify repeats that hash check and then validates timestamps, the
 * signing-certificate attribute and each chain certificate's revocation state. Load and Save
 * convert to and from SignerInfo, while timestamps and long-term validation data live as unsigned
 * attributes rebuilt from the timestamps list and CertificateValidationData.
 */
using System;
using System.Collections.Generic;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.Tsp;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

using OtherCertID = Org.BouncyCastle.Asn1.Esf.OtherCertID;
using OtherSigningCertificate = Org.BouncyCastle.Asn1.Esf.OtherSigningCertificate;
using SignerInfo = Org.BouncyCastle.Asn1.Cms.SignerInfo;
using IssuerAndSerialNumber = Org.BouncyCastle.Asn1.Cms.IssuerAndSerialNumber;
using Time = Org.BouncyCastle.Asn1.Cms.Time;

namespace JALLELIX.Security.Cryptography.CMS
{
    /// <summary>
    /// Represents a CMS signature.
    /// </summary>
    public class CMSSignature : IEnumerable<CMSSignature>
    {
        #region Constructor and destructor

        /// <summary>
        /// Creates an unsigned signer whose subject is the parent object. The algorithms are
        /// written to the fields directly, so the DigestAlgorithm setter's mapping does not run
        /// here and signatureAlgorithm keeps the value given below rather than the one the setter
        /// would pair with this digest.
        /// </summary>
        internal CMSSignature(string contentType, object subject)
        {
            this.contentType = contentType;
            this.subject = subject;

            signatureAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.113549.1.1.1"), DerNull.Instance);
            digestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("1.3.14.3.2.26"), DerNull.Instance);

            // Both sets start empty; Count stays zero unless UpdateSignedAttributes or Load adds
            // entries, and a zero signed count makes Sign and VerifyHash work on the bare subject
            // digest.
            signedAttributes = new CMSAttributes(null);
            unsignedAttributes = new CMSAttributes(null);
            // The validation data is bound to this signature; Load replaces it with a fresh
            // instance.
            validationData = new CMSCertificateValidation(this);
        }

        #endregion Constructor and destructor

        #region Load and save and others

        /// <summary>
        /// Rebuilds the cached signingTime, contentType and signingCertificate from the signed
        /// attribute set. They are reset first, so a reload never keeps values from an earlier
        /// SignerInfo, and contentType falls back to the CMS data OID when no content-type
        /// attribute exists. If several signing-certificate attributes of different kinds occur,
        /// the last one in set order wins, because each branch replaces signingCertificate.
        /// </summary>
        void LoadSignedAttributes()
        {
            signingTime = null;
            contentType = CmsObjectIdentifiers.Data.Id;
            signingCertificate = null;

            foreach (Org.BouncyCastle.Asn1.Cms.Attribute attr in signedAttributes.attributes)
            {
                if (attr.AttrType.Equals(PkcsObjectIdentifiers.Pkcs9AtSigningTime))
                {
                    // Only the first value of each attribute is read; any further values are
                    // ignored.
                    Time time = Time.GetInstance(attr.AttrValues[0]);
                    signingTime = time.Date;
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.Pkcs9AtContentType))
                {
                    contentType = DerObjectIdentifier.GetInstance(attr.AttrValues[0]).Id;
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAASigningCertificate))
                {
                    SigningCertificate certificates = Org.BouncyCastle.Asn1.Ess.SigningCertificate.GetInstance(Asn1Sequence.GetInstance(attr.AttrValues[0]));
                    signingCertificate = new CMSSignerIdentiferList(this, certificates);
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAASigningCertificateV2))
                {
                    SigningCertificateV2 certificates = SigningCertificateV2.GetInstance(Asn1Sequence.GetInstance(attr.AttrValues[0]));
                    signingCertificate = new CMSSignerIdentiferList(this, certificates);
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsOtherSigCert))
                {
                    OtherSigningCertificate certificates = OtherSigningCertificate.GetInstance(Asn1Sequence.GetInstance(attr.AttrValues[0]));
                    signingCertificate = new CMSSignerIdentiferList(this, certificates);
                }
            }
        }

        /// <summary>
        /// Splits the unsigned attributes into counter-signatures, long-term validation data and
        /// timestamps. Entries are appended rather than replacing earlier ones, so
        /// counterSignatures and timestamps are expected to be empty on entry, as Load arranges.
        /// Attribute types not listed here stay only in unsignedAttributes.
        /// </summary>
        void LoadUnsignedAttributes()
        {
            foreach (Org.BouncyCastle.Asn1.Cms.Attribute attr in unsignedAttributes.attributes)
            {
                if (attr.AttrType.Equals(PkcsObjectIdentifiers.Pkcs9AtCounterSignature))
                {

                    // Each value of the counter-signature attribute is a separate SignerInfo.
                    // AddSignature makes a child whose subject is this signature, so the child's
                    // digest and GetSignedData resolve through this node, and the child's Load
                    // recurses into its own counter-signatures.
                    foreach (object value in attr.AttrValues)
                    {
                        SignerInfo counterSignature = SignerInfo.GetInstance((Asn1Encodable)value);
                        CMSSignature signature = AddSignature();
                        signature.Load(counterSignature);
                    }
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsCertificateRefs))
                {
                    // For each of the four validation attributes only the first value is passed to
                    // validationData.
                    CompleteCertificateRefs certificateReferences = CompleteCertificateRefs.GetInstance(attr.AttrValues[0]);
                    validationData.AssignCertificateReferences(certificateReferences);

                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsRevocationRefs))
                {
                    CompleteRevocationRefs revocationReferences = CompleteRevocationRefs.GetInstance(attr.AttrValues[0]);
                    validationData.AssignRevocationReferences(revocationReferences);

                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsCertValues))
                {
                    CertificateValues certificateValues = CertificateValues.GetInstance(attr.AttrValues[0]);
                    validationData.AssignCertificateValues(certificateValues);

                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsRevocationValues))
                {
                    RevocationValues revocationValues = RevocationValues.GetInstance(attr.AttrValues[0]);
                    validationData.AssignRevocationValues(revocationValues);

                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsContentTimestamp))
                {
                    // Every value of a timestamp attribute becomes its own CMSTimestamp, tagged
                    // with the type matching the attribute OID; UpdateTimestampAttributes performs
                    // the reverse mapping when saving.
                    foreach (Asn1Object obj in attr.AttrValues)
                    {
                        timestamps.Add(CMSTimestamp.Load(obj, TimestampType.Content));
                    }
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAASignatureTimeStampToken))
                {
                    foreach (Asn1Object obj in attr.AttrValues)
                    {
                        timestamps.Add(CMSTimestamp.Load(obj, TimestampType.Signature));
                    }
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsEscTimeStamp))
                {
                    foreach (Asn1Object obj in attr.AttrValues)
                    {
                        timestamps.Add(CMSTimestamp.Load(obj, TimestampType.ExtendedType1));
                    }
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsCertCrlTimestamp))
                {
                    foreach (Asn1Object obj in attr.AttrValues)
                    {
                        timestamps.Add(CMSTimestamp.Load(obj, TimestampType.ExtendedType2));
                    }
                }
                else if (attr.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsArchiveTimestamp))
                {
                    foreach (Asn1Object obj in attr.AttrValues)
                    {
                        timestamps.Add(CMSTimestamp.Load(obj, TimestampType.Archive));
                    }
                }
            }
        }

        #endregion Load and save and others

        #region Properties

        /// <summary>
        /// Either the CMSSignedData that owns this signer or, for a counter-signature, the parent
        /// CMSSignature; GetSignedData and GetSubjectDigest branch on its runtime type.
        /// </summary>
        object subject;

        /// <summary>
        /// Gets the encrypted digest.
        /// </summary>
        public byte[] EncryptedDigest
        {
            get { return encryptedDigest; }
        }
        /// <summary>
        /// Null until Sign or Load runs. The Version setter refuses changes once it is set, and
        /// Signature and ExtendedType1 timestamp digests hash it directly, so those need a signed
        /// instance.
        /// </summary>
        byte[] encryptedDigest;

        /// <summary>
        /// Gets or sets the signatgure algorithm.
        /// </summary>
        public AlgorithmIdentifier SignatureAlgorithm
        {
            get { return signatureAlgorithm; }
            set { signatureAlgorithm = value; }
        }
        AlgorithmIdentifier signatureAlgorithm;

        /// <summary>
        /// Gets or sets the digest algorithm.
        /// </summary>
        public AlgorithmIdentifier DigestAlgorithm
        {
            get { return digestAlgorithm; }
            // Setting the digest also replaces signatureAlgorithm for four recognised digest OIDs,
            // so assign SignatureAlgorithm after DigestAlgorithm when another pairing is wanted.
            // For example, an identifier with OID 2.16.840.1.101.3.4.2.1 sets the signature
            // algorithm to 1.2.840.113549.1.1.11, while an OID outside the four cases leaves
            // signatureAlgorithm as it was.
            set
            {
                digestAlgorithm = value;
                switch (digestAlgorithm.ObjectID.Id)
                {
                    case "1.3.14.3.2.26":
                        signatureAlgorithm = new AlgorithmIdentifier("1.2.840.113549.1.1.5");
                        break;
                    case "2.16.840.1.101.3.4.2.1":
                        signatureAlgorithm = new AlgorithmIdentifier("1.2.840.113549.1.1.11");
                        break;
                    case "2.16.840.1.101.3.4.2.2":
                        signatureAlgorithm = new AlgorithmIdentifier("1.2.840.113549.1.1.12");
                        break;
                    case "2.16.840.1.101.3.4.2.3":
                        signatureAlgorithm = new AlgorithmIdentifier("1.2.840.113549.1.1.13");
                        break;
                }
            }
        }
        AlgorithmIdentifier digestAlgorithm;

        /// <summary>
        /// The id of signed content
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
        /// <summary>
        /// Written into the content-type signed attribute for top-level signers only, and copied
        /// into each counter-signature that AddSignature creates.
        /// </summary>
        string contentType;

        /// <summary>
        /// Gets the signing time of the signature
        /// </summary>
        public DateTime? SigningTime
        {
            get { return signingTime; }
            set { signingTime = value; }
        }
        DateTime? signingTime;

        /// <summary>
        /// Defaults to 3. In this class only the value 1 changes behaviour: it forces the
        /// issuer-and-serial form of SignerIdentifier.
        /// </summary>
        int version = 3;
        /// <summary>
        /// Gets or sets the cms signature format version.
        /// </summary>
        public int Version
        {
            get { return version; }
            set
            {
                // Blocked once encryptedDigest exists. Clearing signerIdentifier makes the next
                // SignerIdentifier read rebuild it under the new version rule.
                if (this.encryptedDigest != null)
                {
                    throw new CryptographyException("Version cannot be set when signature exists.");
                }

                version = value;
                this.signerIdentifier = null;
            }
        }

        /// <summary>
        /// Built lazily from cachedSignerCertificate, which must already be set by
        /// AddSignerCertificate or FindSignerCertificate whenever signerIdentifier is null; after
        /// Load the value comes from the SignerInfo instead. A certificate without a subject key
        /// identifier extension, or Version 1, yields the issuer-and-serial choice. Otherwise the
        /// extension's octets are parsed as ASN.1 and passed to SignerIdentifier.GetInstance.
        /// </summary>
        public SignerIdentifier SignerIdentifier
        {
            get
            {
                if (signerIdentifier == null)
                {
                    Asn1OctetString subjectKeyIdentifier = cachedSignerCertificate.GetExtensionValue(X509Extensions.SubjectKeyIdentifier);
                    if (subjectKeyIdentifier == null || this.Version == 1)
                    {
                        signerIdentifier = new SignerIdentifier(new IssuerAndSerialNumber(cachedSignerCertificate.IssuerDN, cachedSignerCertificate.SerialNumber));
                    }
                    else
                    {
                        signerIdentifier = SignerIdentifier.GetInstance(Asn1Object.FromByteArray(subjectKeyIdentifier.GetOctets()));
                    }
                }
                return signerIdentifier;
            }
        }
        SignerIdentifier signerIdentifier;

        /// <summary>
        /// Creates an empty list on first read, so AddSignerCertificate and UpdateSignedAttributes
        /// can use it without null checks; LoadSignedAttributes may replace it with a list built
        /// from the signed attribute.
        /// </summary>
        public CMSSignerIdentiferList SigningCertificate
        {
            get
            {
                if (signingCertificate == null)
                {
                    signingCertificate = new CMSSignerIdentiferList(this);
                }
                return signingCertificate;
            }
        }
        CMSSignerIdentiferList signingCertificate;

        /// <summary>
        /// Gets the signedd attributes.
        /// </summary>
        public CMSAttributes SignedAttributes
        {
            get { return signedAttributes; }
        }
        CMSAttributes signedAttributes;

        /// <summary>
        /// Gets the unsigned attributes.
        /// </summary>
        public CMSAttributes UnsignedAttributes
        {
            get { return unsignedAttributes; }
        }
        CMSAttributes unsignedAttributes;

        /// <summary>
        /// Child signers in load or creation order; Save writes them back as the counter-signature
        /// attribute in this same order.
        /// </summary>
        List<CMSSignature> counterSignatures = new List<CMSSignature>();
        /// <summary>
        /// All timestamps on this signer, whatever their type. Load replaces the list, AddTimestamp
        /// appends to it, and UpdateTimestampAttributes re-encodes it into unsigned attributes.
        /// </summary>
        CMSTimestampList timestamps = new CMSTimestampList();

        /// <summary>
        /// Returns certificate insude of the signature.
        /// </summary>
        /// <returns>Returns X509Certificate object if the certificate found; otherwise returns null.</returns>
        public X509Certificate GetIncludedSignerCertificate()
        {
            CMSSignedData signedData = GetSignedData();
            return FindSignerCertificate(signedData.Certificates);
        }
        /// <summary>
        /// Set by AddSignerCertificate or by the first successful FindSignerCertificate. Once set,
        /// FindSignerCertificate returns it without consulting any store; Load clears it.
        /// </summary>
        X509Certificate cachedSignerCertificate;

        /// <summary>
        /// Returns certificate required to verify the signature.
        /// </summary>
        /// <returns>Returns X509Certificate object if the certificate found; otherwise returns null.</returns>
        public X509Certificate FindSignerCertificate(IX509CertificateStore store)
        {
            if (cachedSignerCertificate == null)
            {
                X509CertStoreSelector selector = new X509CertStoreSelector();
                if (this.SignerIdentifier.IsTagged)
                {
                    Asn1OctetString octetString = Asn1OctetString.GetInstance(SignerIdentifier.ID);
                    selector.SubjectKeyIdentifier = octetString.GetOctets();
                }
                else
                {
                    IssuerAndSerialNumber serialNumber = IssuerAndSerialNumber.GetInstance(SignerIdentifier.ID);
                    selector.Issuer = serialNumber.Name;
                    selector.SerialNumber = serialNumber.SerialNumber;
                }
                foreach (X509Certificate certificate in store.GetMatches(selector))
                {
                    cachedSignerCertificate = certificate;
                    return certificate;
                }
            }
            return cachedSignerCertificate;
        }
        #endregion Properties

        #region Cache

        /// <summary>
        /// Returns the signed data that holds this signature; throws if none is found.
        /// </summary>
        public CMSSignedData GetSignedData()
        {
            // Follows subject links upward, so a counter-signature at any depth reaches the same
            // root; a counter-signature of a counter-signature takes two hops before reaching the
            // CMSSignedData.
            object s = subject;
            while (s is CMSSignature)
            {
                s = (s as CMSSignature).subject;
            }

            CMSSignedData signedData = s as CMSSignedData;
            // Any other root object, null included, ends in CryptographyException rather than a
            // null return.
            if (!(s is CMSSignedData))
            {
                throw new CryptographyException("Unable to locate signed data");
            }
            return signedData;
        }

        #endregion Cache

        #region SigningCertificate and SigningTime

        /// <summary>
        /// Uses whatever digestAlgorithm is current, so changing DigestAlgorithm after signing
        /// changes what verification recomputes.
        /// </summary>
        private byte[] ComputeDigest(byte[] data)
        {
            return DigestFactory.CreateDigest(digestAlgorithm.ObjectID.Id).ComputeDigest(data);
        }

        /// <summary>
        /// Gives the value this signer commits to. For a counter-signature it is the digest of the
        /// parent's encryptedDigest under this signer's digest algorithm, so the parent must be
        /// signed first; for a top-level signer it is the content digest from the signed data. Any
        /// other subject type returns null, which VerifyHash treats as no content to compare.
        /// </summary>
        private byte[] GetSubjectDigest()
        {
            byte[] subjectDigest = null;
            if (subject is CMSSignature)
            {
                subjectDigest = ComputeDigest((subject as CMSSignature).EncryptedDigest);
            }
            else if (subject is CMSSignedData)
            {
                CMSSignedData signedData = subject as CMSSignedData;
                // Detached content with no source attached cannot be hashed, so both signing and
                // verifying stop here.
                if (signedData.Content == null)
                {
                    throw new CryptographyException(LocalizedStrings.DataSourceIsRequiredForVerification);
                }
                subjectDigest = signedData.Content.GetDigest(DigestAlgorithm.ObjectID.Id, false);
            }
            return subjectDigest;
        }


        /// <summary>
        /// Records certificate as the signer: it optionally embeds the certificate and its chain in
        /// the root signed data, refreshes the signing-certificate list, and resets the identifier
        /// cache. It must run before Sign computes attributes, which the certificate overloads of
        /// Sign arrange.
        /// </summary>
        public void AddSignerCertificate(X509Certificate certificate, IX509CertificateStore store, SigningOptions options)
        {
            if (options.IncludeOption != CertificateIncludeOption.None)
            {
                CMSSignedData signedData = GetSignedData();
                X509CertStoreSelector selector = new X509CertStoreSelector();
                selector.Certificate = certificate;

                // Options other than None and EndEntityOnly embed the chain built from store, and
                // RootExcluded drops any certificate whose issuer name equals its subject name.
                // For a chain of signer, intermediate and root under RootExcluded, only the signer
                // and the intermediate are added.
                if (options.IncludeOption != CertificateIncludeOption.EndEntityOnly)
                {
                    X509CertificateCollectionStore chain = X509StoreUtil.BuildChain(store, certificate);
                    foreach (X509Certificate cert in chain)
                    {
                        if (options.IncludeOption != CertificateIncludeOption.RootExcluded || !cert.IssuerDN.Equivalent(cert.SubjectDN))
                        {
                            signedData.Certificates.Add(cert);
                        }
                    }
                }
                else
                {
                    signedData.Certificates.Add(certificate);
                }
                // Ensures the signer certificate itself is embedded even when chain building did
                // not return it.
                if (signedData.Certificates.GetMatches(selector).Count == 0)
                {
                    signedData.Certificates.Add(certificate);
                }
            }

            // The list is cleared in every case, so a non-advanced signature carries no
            // signing-certificate attribute, and re-signing with another certificate never leaves
            // the old entry behind.
            this.SigningCertificate.Clear();
            if (options.AdvancedSignature)
            {
                this.SigningCertificate.AddSigner(certificate);
            }
            // Clearing signerIdentifier before caching the certificate makes the next
            // SignerIdentifier read derive the identifier from this certificate.
            this.signerIdentifier = null;
            this.cachedSignerCertificate = certificate;
        }

        #endregion SigningCertificate and SigningTime

        #region Sign


        /// <summary>
        /// Writes the signed attributes the signature will cover. Signing-certificate and
        /// signing-time entries are added only when present. If that leaves any attribute, or
        /// AdvancedSignature is requested, the content-type and message-digest attributes are added
        /// as well. A plain signer with no time and no certificate entry therefore ends with an
        /// empty set, and Sign falls back to signing the bare digest.
        /// </summary>
        void UpdateSignedAttributes(byte[] contentDigest, SigningOptions options)
        {
            if (this.SigningCertificate.Count > 0)
            {
                // The attribute OID follows the list's own version, so V2 identifiers are written
                // under the V2 signing-certificate attribute.
                DerObjectIdentifier signingCertificateOid = signingCertificate.IsV2Type()
                                                            ? PkcsObjectIdentifiers.IdAASigningCertificateV2
                                                            : PkcsObjectIdentifiers.IdAASigningCertificate;
                SignedAttributes.SetValue(signingCertificateOid, signingCertificate.Save().ToAsn1Object());
            }

            if (signingTime.HasValue)
            {
                Time time = new Time(signingTime.Value);
                this.SignedAttributes.SetValue(PkcsObjectIdentifiers.Pkcs9AtSigningTime, time.ToAsn1Object());
            }
            if (this.SignedAttributes.Count > 0 || options.AdvancedSignature)
            {
                // Counter-signatures get no content-type attribute, since their subject is the
                // parent signature rather than content.
                if (!(subject is CMSSignature))
                {
                    this.SignedAttributes.SetValue(PkcsObjectIdentifiers.Pkcs9AtContentType, new DerObjectIdentifier(this.contentType));
                }

                this.SignedAttributes.SetValue(PkcsObjectIdentifiers.Pkcs9AtMessageDigest, new DerOctetString(contentDigest));
            }
        }

        /// <summary>
        /// Uses the certificate's own store for chain building.
        /// </summary>
        public void Sign(X509Certificate certificate, SigningOptions options)
        {
            Sign(certificate, certificate.OwnerStore, options);
        }

        /// <summary>
        /// Checks that the certificate carries a private key, registers it through
        /// AddSignerCertificate, then obtains the key for the current digest algorithm and disposes
        /// it after signing. DigestAlgorithm must be set before calling, because the key and all
        /// digests use it.
        /// </summary>
        public void Sign(X509Certificate certificate, IX509CertificateStore store, SigningOptions options)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }
            if (!certificate.HasPrivateKey)
            {
                throw new SigningException(LocalizedStrings.CertificateDoesNotHavePrivate);
            }

            AddSignerCertificate(certificate, store, options);

            using (ICryptoAlgorithm privateKey = certificate.GetPrivateKey(DigestAlgorithm.ObjectID.Id))
            {
                Sign(privateKey, options);
            }
        }

        /// <summary>
        /// Computes the subject digest, stores it in the signed attributes, then signs. The result
        /// replaces encryptedDigest, which counter-signatures and timestamps hash, so those depend
        /// on the latest signing.
        /// </summary>
        public void Sign(ICryptoAlgorithm privateKey, SigningOptions options)
        {
            if (!privateKey.SupportsSign)
            {
                throw new CryptographyException("Keys does not supports the signing.");
            }

            byte[] digest = GetSubjectDigest();
            UpdateSignedAttributes(digest, options);

            byte[] signatureBytes = null;

            if (this.SignedAttributes.Count > 0)
            {
                // With signed attributes the DER encoding of the attribute set goes to SignData
                // along with the digest OID. VerifyHash re-encodes the set the same way, so both
                // sides hash identical bytes while the signed set is unchanged.
                byte[] attributesData = this.SignedAttributes.attributes.ToAsn1Set().GetDerEncoded();
                signatureBytes = privateKey.SignData(attributesData, digestAlgorithm.ObjectID.Id);
            }
            else
            {
                // Without signed attributes the digest computed above is signed directly.
                signatureBytes = privateKey.Sign(digest, digestAlgorithm.ObjectID.Id);
            }

            this.encryptedDigest = signatureBytes;
        }

        #endregion Sign

        #region Verify

        /// <summary>
        /// Mirrors Sign. With signed attributes it first checks that the message-digest attribute
        /// equals the freshly computed subject digest, then verifies the signature over the DER
        /// attribute set; without them it verifies the signature against the subject digest. It
        /// returns false only when the key check fails, and a missing or mismatched digest
        /// attribute throws.
        /// </summary>
        private bool VerifyHash(ICryptoAlgorithm publicKey)
        {
            byte[] subjectHash = GetSubjectDigest();
            byte[] signatureBytes = encryptedDigest;

            if (this.signedAttributes.Count > 0)
            {
                object hashValue = signedAttributes.GetValue(PkcsObjectIdentifiers.Pkcs9AtMessageDigest);
                if (hashValue == null)
                {
                    throw new SignatureValidationException(LocalizedStrings.SignedHashValueNotFound);
                }

                Asn1OctetString attrHash = Asn1OctetString.GetInstance(hashValue);
                byte[] blockDigest = subjectHash;
                // When the subject digest is null, because the subject is neither a signature nor
                // signed data, the comparison is skipped and only the signature over the attribute
                // set is checked.
                if (blockDigest != null && !BufferHelper.CompareArray(blockDigest, attrHash.GetOctets()))
                {
                    throw new SignatureValidationException(LocalizedStrings.SignedHashDoesNotMatch);
                }

                byte[] signedData = signedAttributes.attributes.ToAsn1Set().GetDerEncoded();
                return publicKey.VerifyData(signedData, digestAlgorithm.ObjectID.Id, signatureBytes);
            }
            else
            {
                if (subjectHash == null)
                {
                    throw new SignatureValidationException(LocalizedStrings.DataSourceIsRequiredForVerification);
                }
                return publicKey.Verify(subjectHash, digestAlgorithm.ObjectID.Id, signatureBytes);
            }
        }

        /// <summary>
        /// Checks the signed signing-certificate attribute against the certificate the context
        /// resolved. Only the first identifier in the list is compared: its digest must match, and
        /// so must its issuer and serial number when present. The certificate must then be valid at
        /// this signature's signing time, if it has one, and verify with the key of the issuer from
        /// context.LocateIssuer.
        /// </summary>
        private void ValidateSigningCertificate(VerificationContext context)
        {
            if (this.SigningCertificate.Count == 0)
            {
                throw new SignatureValidationException(LocalizedStrings.SigningCertificateAttributeNotFound);
            }

            CMSSignerIdentifier identifier = SigningCertificate[0];
            // The certificate is hashed with whatever algorithm the identifier names, so the
            // comparison uses the same algorithm that produced the stored value.
            if (!BufferHelper.CompareArray(context.SigningCertificate.GetDigest(identifier.Digest.DigestAlgorithm), identifier.Digest.DigestValue))
            {
                throw new SignatureValidationException(LocalizedStrings.CertificateHashDoesNotMatch);
            }
            if (identifier.Issuer != null && !identifier.Issuer.Equals(new GeneralNames(new GeneralName(context.SigningCertificate.IssuerDN))))
            {
                throw new SignatureValidationException(LocalizedStrings.CertificateNameDoesNotMatch);
            }
            if (identifier.SerialNumber != null && !identifier.SerialNumber.Equals(context.SigningCertificate.SerialNumber))
            {
                throw new SignatureValidationException(LocalizedStrings.CertificateSerialNumberDoesNotMatch);
            }

            if (SigningTime.HasValue)
            {
                context.SigningCertificate.CheckValidity(SigningTime.Value);
            }

            X509Certificate publicKey = context.LocateIssuer(context.SigningCertificate);
            context.SigningCertificate.Verify(publicKey.PublicKey.GetAlgorithm());
        }


        /// <summary>
        /// Throws when the CRL lists the certificate as revoked at signingTime; X509Crl.IsRevoked
        /// decides what counts as revoked at that moment.
        /// </summary>
        internal static void ValidateCertificateCrl(X509Certificate validatingCertificate, X509Crl crl, DateTime signingTime)
        {
            if (crl.IsRevoked(validatingCertificate, signingTime))
            {
                throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
            }
        }

        /// <summary>
        /// Looks for the single response whose CertID matches three ways: the same serial number,
        /// an issuer key hash equal to the digest of the issuer's public key bytes, and an issuer
        /// name hash equal to the digest of the certificate's encoded issuer name, both hashed with
        /// the CertID's algorithm. The first full match decides, and if no response matches, the
        /// certificate is reported as unknown.
        /// </summary>
        internal static void ValidateCertificateOcsp(X509Certificate validatingCertificate, X509Certificate issuerCertificate, BasicOcspResponse ocspResponse, DateTime signingTime)
        {
            foreach (Asn1Sequence singleResponseSequence in ocspResponse.TbsResponseData.Responses)
            {
                SingleResponse response = SingleResponse.GetInstance(singleResponseSequence);
                if (response.CertId.SerialNumber.Equals(validatingCertificate.SerialNumber))
                {
                    IDigestAlgorithm digest = DigestFactory.CreateDigest(response.CertId.HashAlgorithm.ObjectID.Id);
                    if (BufferHelper.CompareArray(response.CertId.IssuerKeyHash.GetOctets(), digest.ComputeDigest(issuerCertificate.PublicKey.PublicKeyData.GetBytes())) &&
                        BufferHelper.CompareArray(response.CertId.IssuerNameHash.GetOctets(), digest.ComputeDigest(validatingCertificate.IssuerDN.GetEncoded())))
                    {
                        // Status tag 1 (revoked) throws only when signing happened after the
                        // revocation, tag 2 throws as unknown, and any other tag returns as good.
                        if (response.CertStatus.TagNo == 1)
                        {
                            RevokedInfo info = RevokedInfo.GetInstance(response.CertStatus.Status);
                            // For example, a revocation time one day after signingTime passes,
                            // because the signature predates the revocation.
                            if (signingTime > info.RevocationTime.ToDateTime())
                            {
                                throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
                            }
                        }
                        else if (response.CertStatus.TagNo == 2)
                        {
                            throw new CertificateRevokedException(LocalizedStrings.CertificateUnknown);
                        }
                        return;
                    }
                }
            }
            throw new CertificateRevokedException(LocalizedStrings.CertificateUnknown);
        }

        #region Validation data

        /// <summary>
        /// Checks every CRL referenced by this item, fetched through
        /// CertificateValidationData.GetCrl; any one of them reporting revocation at
        /// context.SigningTime fails the check. Verify(context) sets context.SigningTime before
        /// ValidateCertificates reaches this method.
        /// </summary>
        private void ValidateCertificateCrl(VerificationContext context, X509Certificate validatingCertificate, CMSCertificateValidationItem certificateValidationData)
        {
            foreach (CrlValidatedID id in certificateValidationData.CrlListId.GetCrls())
            {
                X509Crl crl = CertificateValidationData.GetCrl(context, validatingCertificate, id);
                if (crl.IsRevoked(validatingCertificate, context.SigningTime.Value))
                {
                    throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
                }
            }
        }

        /// <summary>
        /// Each referenced OCSP response must contain its own matching entry that is not revoked as
        /// of the signing time; a response without a match throws as unknown.
        /// </summary>
        private void ValidateCertificateOcsp(VerificationContext context, X509Certificate validatingCertificate, X509Certificate issuerCertificate, CMSCertificateValidationItem certificateValidationData)
        {
            foreach (OcspResponsesID id in certificateValidationData.OcspListId.GetOcspResponses())
            {
                BasicOcspResponse response = CertificateValidationData.GetOcspResponse(context, validatingCertificate, id);
                ValidateCertificateOcsp(validatingCertificate, issuerCertificate, response, context.SigningTime.Value);
            }
        }

        /// <summary>
        /// Validates one chain certificate against its stored item. Non-end certificates must match
        /// the item's issuer and serial number when present, and its digest; the end certificate
        /// skips that comparison. Every certificate must then be valid at the signing time.
        /// Non-self-signed ones also need a revocation check, using CRL references if the item has
        /// them and otherwise OCSP references; with neither, validation fails.
        /// </summary>
        private void ValidateCertificate(VerificationContext context, X509Certificate validatingCertificate, X509Certificate issuerCertificate, CMSCertificateValidationItem certificateValidationData)
        {
            if (!certificateValidationData.IsEndCert)
            {
                if (certificateValidationData.Identifier.Issuer != null && !certificateValidationData.Identifier.Issuer.Equals(new GeneralNames(new GeneralName(validatingCertificate.IssuerDN))))
                {
                    throw new CertificateException(LocalizedStrings.CertificateNameDoesNotMatch);
                }
                if (certificateValidationData.Identifier.SerialNumber != null && !certificateValidationData.Identifier.SerialNumber.Equals(validatingCertificate.SerialNumber))
                {
                    throw new CertificateException(LocalizedStrings.CertificateSerialNumberDoesNotMatch);
                }

                if (!BufferHelper.CompareArray(validatingCertificate.GetDigest(certificateValidationData.Identifier.Digest.DigestAlgorithm), certificateValidationData.Identifier.Digest.DigestValue))
                {
                    throw new CertificateException(LocalizedStrings.CertificateHashDoesNotMatch);
                }
            }

            // Validity is judged at the signing time, not the current time, so a certificate that
            // has since expired still passes.
            validatingCertificate.CheckValidity(context.SigningTime.Value);

            if (!validatingCertificate.IsSelfSigned)
            {
                if (certificateValidationData.CrlListId != null)
                {
                    ValidateCertificateCrl(context, validatingCertificate, certificateValidationData);
                }
                else if (certificateValidationData.OcspListId != null)
                {
                    ValidateCertificateOcsp(context, validatingCertificate, issuerCertificate, certificateValidationData);
                }
                else
                {
                    throw new CertificateException(LocalizedStrings.CertificateLongTermValidationNotFound);
                }
            }
        }

        #endregion Validation data

        /// <summary>
        /// Walks from the signing certificate upward through LocateIssuer until it processes a
        /// self-signed certificate, verifying each certificate with its issuer's key. index pairs
        /// each step with CertificateValidationData[index] and CrlValues[index], so stored items
        /// are expected in the same leaf-to-root order as this walk. Forms from X_Long up use only
        /// stored data; lower forms check validity and then revocation directly.
        /// </summary>
        private void ValidateCertificates(VerificationContext context)
        {
            // Forms from X_Long up need stored validation data, and an empty set fails before any
            // certificate is examined.
            if (context.Options.Form >= SignatureForm.X_Long && CertificateValidationData.Count == 0)
            {
                throw new CertificateException(LocalizedStrings.InvalidCertificateValidationReference);
            }

            X509Certificate validatingCertificate = context.SigningCertificate;

            int index = 0;
            X509Certificate issuerCertificate;
            while (true)
            {
                issuerCertificate = context.LocateIssuer(validatingCertificate);
                // Each certificate, the root included, is verified with the public key of the
                // certificate LocateIssuer returns for it.
                validatingCertificate.Verify(issuerCertificate.PublicKey.GetAlgorithm());

                if (context.Options.Form >= SignatureForm.X_Long)
                {
                    CMSCertificateValidationItem item = CertificateValidationData[index];
                    ValidateCertificate(context, validatingCertificate, issuerCertificate, item);
                }
                else
                {
                    validatingCertificate.CheckValidity(context.SigningTime.Value);

                    if (!validatingCertificate.IsSelfSigned)
                    {
                        // Signers of timestamp tokens (TstInfo content) that have embedded CRL
                        // values use the stored CRL at the same index. All other signers query
                        // OCSP online and download the certificate's CRL only if that raises
                        // OCSPException; other exception types propagate.
                        if (context.SignedData.ContentType == PkcsObjectIdentifiers.IdCTTstInfo.Id && CertificateValidationData.CrlValues.Count > 0)
                        {
                            X509Crl crl = CertificateValidationData.CrlValues[index];
                            ValidateCertificateCrl(validatingCertificate, crl, context.SigningTime.Value);
                        }
                        else
                        {
                            try
                            {
                                BasicOcspResponse ocspResponse = OCSPQuery.GetOCSPResponse(validatingCertificate, issuerCertificate, false);
                                ValidateCertificateOcsp(validatingCertificate, issuerCertificate, ocspResponse, context.SigningTime.Value);
                            }
                            catch (OCSPException)
                            {
                                X509Crl crl = X509Crl.Download(validatingCertificate);
                                if (crl.IsRevoked(validatingCertificate, context.SigningTime))
                                {
                                    throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
                                }
                            }
                        }
                    }
                }

                // index advances before the self-signed test, so every processed certificate, the
                // root included, consumes one stored item.
                index++;
                if (validatingCertificate.IsSelfSigned)
                {
                    break;
                }
                validatingCertificate = issuerCertificate;
            }
        }

        /// <summary>
        /// Wraps the form in default verification options.
        /// </summary>
        public SignatureValidity Verify(SignatureForm form)
        {
            VerificationOptions options = new VerificationOptions();
            options.Form = form;
            return Verify(options);
        }

        /// <summary>
        /// Resolves the signer certificate through VerificationContext using SignerIdentifier and
        /// fails when none is found. For a timestamp token, the signing time is fixed to the
        /// token's own GenTime, read from its content stream, so chain and revocation checks are
        /// evaluated at that moment.
        /// </summary>
        public SignatureValidity Verify(VerificationOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            CMSSignedData signedData = GetSignedData();
            VerificationContext context = new VerificationContext(options, signedData, SignerIdentifier);

            if (context.SigningCertificate == null)
            {
                throw new SignatureValidationException(LocalizedStrings.SignerCertificateNotFound);
            }

            if (signedData.ContentType == PkcsObjectIdentifiers.IdCTTstInfo.Id)
            {
                using (System.IO.Stream stream = signedData.Content.Source.CreateNewStream())
                {
                    TstInfo tstInfo = TstInfo.GetInstance(Asn1Object.FromStream(stream));
                    context.SigningTime = tstInfo.GenTime.ToDateTime();
                }
            }

            return Verify(context);
        }

        /// <summary>
        /// Runs the checks in a fixed order. Timestamps are validated before the fallback below, so
        /// the earliest timestamp GenTime, if any, becomes the reference time; otherwise the signed
        /// signing-time attribute is used, and failing that the current UTC time. Returns Invalid
        /// only when the hash and signature check fails; every later check throws on failure
        /// instead.
        /// </summary>
        private SignatureValidity Verify(VerificationContext context)
        {
            ICryptoAlgorithm verifyKey = context.SigningCertificate.PublicKey.GetAlgorithm();
            if (VerifyHash(verifyKey))
            {
                // Extended timestamps are required only above X_Long.
                if (context.Options.Form > SignatureForm.X_Long)
                {
                    ValidateExtendedTimestamps(context);
                }

                // Signature timestamps that exist are validated at every form; their absence fails
                // only from form T upward.
                ValidateSignatureTimestamps(context);

                if (context.SigningTime == null)
                {
                    if (this.SigningTime != null)
                    {
                        context.SigningTime = this.SigningTime;
                    }
                    else
                    {
                        // With no timestamp and no signing-time attribute, certificates are
                        // checked as of now.
                        context.SigningTime = DateTime.UtcNow;
                    }
                }

                if (context.Options.Form >= SignatureForm.AdvancedSignature)
                {
                    // The signing-certificate attribute is required only from AdvancedSignature
                    // upward.
                    ValidateSigningCertificate(context);
                }

                ValidateCertificates(context);

                return SignatureValidity.Valid;
            }
            return SignatureValidity.Invalid;
        }

        #endregion Verify

        #region Collection

        public int CounterSignatureCount
        {
            get { return counterSignatures.Count; }
        }

        public CMSSignature this[int index]
        {
            get { return counterSignatures[index]; }
        }

        public void ClearCounterSignatures()
        {
            counterSignatures.Clear();
        }

        /// <summary>
        /// Creates an unsigned counter-signature whose subject is this signature, with this
        /// signer's content type. It must be signed after this signer, since its digest comes from
        /// this encryptedDigest. Save includes it automatically.
        /// </summary>
        public CMSSignature AddSignature()
        {
            CMSSignature signature = new CMSSignature(this.contentType, this);
            counterSignatures.Add(signature);
            return signature;
        }

        #endregion Collection

        #region IEnumerable<CMSSignature Members>

        public IEnumerator<CMSSignature> GetEnumerator()
        {
            // The list's struct enumerator implements IEnumerator<CMSSignature>, so the
            // as-conversion boxes it rather than yielding null.
            return counterSignatures.GetEnumerator() as IEnumerator<CMSSignature>;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return counterSignatures.GetEnumerator();
        }

        #endregion

        #region Certificate validation and reform

        /// <summary>
        /// Long-term validation items: chain certificates with their CRL or OCSP references and
        /// values. Load replaces it, and AddCompleteVerificationReferences clears and rebuilds it.
        /// </summary>
        CMSCertificateValidation validationData;

        public CMSCertificateValidation CertificateValidationData
        {
            get { return validationData; }
        }

        #region Certificate long-term validation

        /// <summary>
        /// Replaces the four long-term validation attributes with fresh encodings from
        /// CertificateValidationData. Removal comes first, so an empty data set leaves none of them
        /// behind. References are written whenever items exist, and values too unless ReferenceOnly
        /// is set; a missing reference or value set throws instead of writing a partial group.
        /// </summary>
        void UpdateCertificateValidationAttributes()
        {
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsCertificateRefs);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsRevocationRefs);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsCertValues);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsRevocationValues);
            if (CertificateValidationData.Count > 0)
            {
                CompleteCertificateRefs certificateReferences = CertificateValidationData.GetCertificateReferences();
                CompleteRevocationRefs revocationReferences = CertificateValidationData.GetRevocationReferences();
                if (certificateReferences == null || revocationReferences == null)
                {
                    throw new CryptographyException(LocalizedStrings.InvalidCertificateValidationReference);
                }
                unsignedAttributes.SetValue(PkcsObjectIdentifiers.IdAAEtsCertificateRefs, certificateReferences.ToAsn1Object());
                unsignedAttributes.SetValue(PkcsObjectIdentifiers.IdAAEtsRevocationRefs, revocationReferences.ToAsn1Object());

                if (!CertificateValidationData.ReferenceOnly)
                {
                    CertificateValues certificateValues = CertificateValidationData.GetCertificateValues();
                    RevocationValues revocationValues = CertificateValidationData.GetRevocationValues();
                    if (certificateValues == null || revocationValues == null)
                    {
                        throw new CryptographyException(LocalizedStrings.InvalidCertificateValidationValue);
                    }
                    unsignedAttributes.SetValue(PkcsObjectIdentifiers.IdAAEtsCertValues, certificateValues.ToAsn1Object());
                    unsignedAttributes.SetValue(PkcsObjectIdentifiers.IdAAEtsRevocationValues, revocationValues.ToAsn1Object());
                }
            }
        }

        /// <summary>
        /// Builds long-term validation data for this signer. The signer certificate is taken from
        /// the embedded certificates by SignerIdentifier and its chain is built from store. Each
        /// chain certificate becomes an item with a digest-and-issuer-serial identifier plus
        /// revocation data gathered at this.signingTime. Existing data is discarded first.
        /// </summary>
        public void AddCompleteVerificationReferences(IX509CertificateStore store, CompleteVerificationOptions options)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }

            CMSSignedData signedData = GetSignedData();
            // Signers of a timestamp token always use CRLs below; other signers use CRL, OCSP or
            // both, as options choose.
            bool timestampCertificates = signedData.ContentType == PkcsObjectIdentifiers.IdCTTstInfo.Id;
            IList<X509Certificate> matches = signedData.Certificates.GetMatches(new SignerSelector(SignerIdentifier));
            if (matches.Count == 0)
            {
                throw new CryptographyException(LocalizedStrings.SignerCertificateNotFound);
            }

            X509Certificate signerCertificate = matches[0];
            X509CertificateCollectionStore chain = X509StoreUtil.BuildChain(store, signerCertificate);

            CertificateValidationData.Clear();
            CertificateValidationData.ReferenceOnly = options.ReferencesOnly;
            foreach (X509Certificate certificate in chain)
            {
                // The identifier uses the certificate's own digest algorithm, so
                // ValidateCertificate can recompute the same digest later from Identifier.Digest.
                OtherCertID id = new OtherCertID(new OtherHash(new OtherHashAlgAndValue(certificate.DigestAlgorithm, certificate.GetDigest(certificate.DigestAlgorithm.Algorithm.Id))), new IssuerSerial(new GeneralNames(new GeneralName(certificate.IssuerDN)), certificate.SerialNumber));
                CMSCertificateValidationItem item = new CMSCertificateValidationItem(id);
                item.Certificate = certificate;
                // Marks the signer certificate, so ValidateCertificate skips the identity
                // comparison for it.
                item.IsEndCert = certificate.Equals(signerCertificate);

                // Self-signed certificates get no revocation data, matching the self-signed skip
                // in ValidateCertificate.
                if (!certificate.IsSelfSigned)
                {
                    if (timestampCertificates)
                    {
                        CertificateValidationData.UpdateCrl(item, store, this.signingTime);
                    }
                    else
                    {
                        if (options.UseCRL)
                        {
                            CertificateValidationData.UpdateCrl(item, store, this.signingTime);
                        }
                        if (options.UseOCSP)
                        {
                            CertificateValidationData.UpdateOcsp(item, store, options.SignOcspRequest, this.signingTime);
                        }
                    }
                }

                CertificateValidationData.Add(item);
            }

            // A timestamp token's signer also publishes its CRLs in the signed data's CRL store.
            // Other signers must be covered by a signature timestamp, which is requested here when
            // none exists yet, before the attributes are written.
            if (timestampCertificates)
            {
                signedData.Crls = new X509CollectionStore<X509Crl>(CertificateValidationData.CrlValues);
                UpdateCertificateValidationAttributes();
            }
            else
            {
                if (!this.Timestamps.Exists(TimestampType.Signature))
                {
                    if (string.IsNullOrEmpty(options.TimestampServerUrl))
                    {
                        throw new CryptographyException(LocalizedStrings.InvalidTimestampUrl);
                    }
                    DerObjectIdentifier policyOid = null;
                    if (!string.IsNullOrEmpty(options.TsaPolicyOid))
                    {
                        policyOid = new DerObjectIdentifier(options.TsaPolicyOid);
                    }
                    // With addCRLs true, AddTimestamp calls this method on each signer of the
                    // returned token. When that token's signed data has the TstInfo content type,
                    // those signers take the CRL branch above and request no further timestamp.
                    AddTimestamp(store, options.TimestampServerUrl, TimestampType.Signature, policyOid, true, options.TimestampUsername, options.TimestampPassword);
                }

                UpdateCertificateValidationAttributes();
            }
        }

        #region Verification methods

        /// <summary>
        /// Validates every timestamp of one type and returns whether any existed. Each token is
        /// checked at AdvancedSignature form. Its imprint must equal this signature's timestamp
        /// digest, computed either with stripped attribute encodings or with full ones, so tokens
        /// made with either setting of excludeLengthTagsInDigest are accepted.
        /// </summary>
        private bool ValidateTimestamps(VerificationContext context, TimestampType type)
        {
            VerificationOptions options = context.Options.WrapForm(SignatureForm.AdvancedSignature);
            // Supplies a certificate only on a unique match in the context's certificates; zero or
            // several matches leave the reference unchanged.
            options.CertificateNeeded += (object sender, X509CertStoreSelector selector, ref X509Certificate certificate) =>
            {
                IList<X509Certificate> issuers = context.Certificates.GetMatches(selector);
                if (issuers.Count == 1)
                {
                    certificate = issuers[0];
                }
            };

            bool validated = false;
            foreach (CMSTimestamp timestamp in Timestamps.Get(type))
            {
                validated = true;
                timestamp.Validate(options);
                byte[] digest = CalculateTimestampDigest(type, timestamp.TimeStampInfo.DigestAlgorithm, false);

                // The stripped-encoding digest is tried first, and the full-encoding one only when
                // it misses; for Signature timestamps both are the same, because only
                // encryptedDigest is hashed.
                if (!BufferHelper.CompareArray(digest, timestamp.TimeStampInfo.Digest) && !BufferHelper.CompareArray(CalculateTimestampDigest(type, timestamp.TimeStampInfo.DigestAlgorithm, true), timestamp.TimeStampInfo.Digest))
                {
                    throw new SignatureValidationException(LocalizedStrings.InvalidSignatureTimestamp);
                }
                // The earliest GenTime wins. With SigningTime null and tokens at T+5 and then T,
                // the first sets T+5 and the second lowers it to T; a later token never raises it.
                if (context.SigningTime == null || timestamp.TimeStampInfo.GenTime < context.SigningTime.Value)
                {
                    context.SigningTime = timestamp.TimeStampInfo.GenTime;
                }
            }
            return validated;
        }

        private void ValidateSignatureTimestamps(VerificationContext context)
        {
            if (!ValidateTimestamps(context, TimestampType.Signature) && context.Options.Form >= SignatureForm.T)
            {
                throw new SignatureValidationException(LocalizedStrings.SignatureTimestampNotFound);
            }
        }

        /// <summary>
        /// Requires at least one ExtendedType1 or ExtendedType2 timestamp; both types are
        /// validated, because the compound |= evaluates each call even after validated is true.
        /// </summary>
        private void ValidateExtendedTimestamps(VerificationContext context)
        {
            bool validated = false;
            validated |= ValidateTimestamps(context, TimestampType.ExtendedType1);
            validated |= ValidateTimestamps(context, TimestampType.ExtendedType2);

            if (!validated)
            {
                throw new SignatureValidationException(LocalizedStrings.ExtendedSignatureTimestampNotFound);
            }
        }

        /// <summary>
        /// Requires at least one archive timestamp, checked through ValidateTimestamps with
        /// TimestampType.Archive.
        /// </summary>
        private void ValidateArchivalTimestamps(VerificationContext context)
        {
            if (!ValidateTimestamps(context, TimestampType.Archive))
            {
                throw new SignatureValidationException(LocalizedStrings.ArchivalSignatureTimestampNotFound);
            }
        }

        #endregion Verification methods

        #endregion Certificate long-term validation

        #endregion Certificate validation and reform

        #region Timestamp

        public CMSTimestampList Timestamps
        {
            get { return timestamps; }
        }



        #region Update Timestamp Attributes


        /// <summary>
        /// Feeds certificate-reference data into digest. By default, each matching unsigned
        /// attribute's DER encoding is hashed without its first four bytes. With brokenVersion, the
        /// standalone encoding of the references built from CertificateValidationData is hashed in
        /// full. ValidateTimestamps accepts a token matching either variant.
        /// </summary>
        private void AddCertificateReferencesToDigest(IDigestAlgorithm digest, bool brokenVersion)
        {
            if (!brokenVersion)
            {
                foreach (Org.BouncyCastle.Asn1.Cms.Attribute attribute in unsignedAttributes.attributes)
                {
                    if (attribute.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsCertificateRefs))
                    {
                        byte[] attrEncoded = attribute.GetEncoded();
                        // Skips the first four bytes: a 120-byte encoding contributes bytes 4
                        // through 119, which is 116 bytes.
                        digest.TransformBlock(attrEncoded, 4, attrEncoded.Length - 4);
                    }
                }
            }
            else
            {
                byte[] derRefs = CertificateValidationData.GetCertificateReferences().GetEncoded();
                digest.TransformBlock(derRefs, 0, derRefs.Length);
            }
        }
        /// <summary>
        /// Same two variants as the certificate references, applied to the revocation-reference
        /// attribute and data.
        /// </summary>
        private void AddRevocationReferencesToDigest(IDigestAlgorithm digest, bool brokenVersion)
        {
            if (!brokenVersion)
            {
                foreach (Org.BouncyCastle.Asn1.Cms.Attribute attribute in unsignedAttributes.attributes)
                {
                    if (attribute.AttrType.Equals(PkcsObjectIdentifiers.IdAAEtsRevocationRefs))
                    {
                        byte[] attrEncoded = attribute.GetEncoded();
                        digest.TransformBlock(attrEncoded, 4, attrEncoded.Length - 4);
                    }
                }
            }
            else
            {
                byte[] derRefs = CertificateValidationData.GetRevocationReferences().GetEncoded();
                digest.TransformBlock(derRefs, 0, derRefs.Length);
            }
        }

        /// <summary>
        /// Computes the imprint a timestamp of the given type covers, using the given digest
        /// algorithm. Signature hashes encryptedDigest alone. ExtendedType1 hashes encryptedDigest,
        /// then the signature timestamps, then the certificate and revocation references, in that
        /// order. ExtendedType2 hashes only the references, and any other type throws
        /// NotSupportedException.
        /// </summary>
        private byte[] CalculateTimestampDigest(TimestampType type, string digestAlgorithm, bool brokenVersion)
        {
            IDigestAlgorithm digest = DigestFactory.CreateDigest(digestAlgorithm);
            byte[] imprint = null;

            switch (type)
            {
                case TimestampType.Signature:
                    imprint = encryptedDigest;
                    // The digest is computed in one shot and returned directly, so the
                    // TransformFinal below is not reached for this type.
                    return digest.ComputeDigest(imprint);

                case TimestampType.ExtendedType1:
                    imprint = encryptedDigest;

                    digest.TransformBlock(imprint, 0, imprint.Length);
                    if (!brokenVersion)
                    {
                        foreach (Org.BouncyCastle.Asn1.Cms.Attribute attribute in unsignedAttributes.attributes)
                        {
                            if (attribute.AttrType.Equals(PkcsObjectIdentifiers.IdAASignatureTimeStampToken))
                            {
                                byte[] encoded = attribute.GetEncoded();
                                digest.TransformBlock(encoded, 4, encoded.Length - 4);
                            }
                        }
                    }
                    else
                    {
                        // This variant hashes each signature timestamp's saved signed data, in
                        // list order, instead of the attribute encoding.
                        foreach (CMSTimestamp timestamp in this.timestamps)
                        {
                            if (timestamp.Type == TimestampType.Signature)
                            {
                                byte[] signedData = timestamp.SignedData.Save().GetEncoded();
                                digest.TransformBlock(signedData, 0, signedData.Length);
                            }
                        }
                    }
                    AddCertificateReferencesToDigest(digest, brokenVersion);
                    AddRevocationReferencesToDigest(digest, brokenVersion);

                    break;

                case TimestampType.ExtendedType2:
                    AddCertificateReferencesToDigest(digest, brokenVersion);
                    AddRevocationReferencesToDigest(digest, brokenVersion);

                    break;

                default:
                    throw new NotSupportedException();
            }

            // Finishes the blocks fed above with an empty last block and returns the digest.
            return digest.TransformFinal(new byte[0], 0, 0);
        }

        /// <summary>
        /// Rebuilds all five timestamp attributes from the timestamps list. Existing ones are
        /// removed, tokens are grouped by type in list order, and each non-empty group becomes one
        /// attribute whose values are the tokens. AddTimestamp reruns it after every append, and
        /// ExtendedType1 digests read the resulting signature-timestamp attribute.
        /// </summary>
        private void UpdateTimestampAttributes()
        {
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsContentTimestamp);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAASignatureTimeStampToken);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsEscTimeStamp);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsCertCrlTimestamp);
            unsignedAttributes.Remove(PkcsObjectIdentifiers.IdAAEtsArchiveTimestamp);

            Asn1EncodableVector contentStamps = new Asn1EncodableVector();
            Asn1EncodableVector signatureStamps = new Asn1EncodableVector();
            Asn1EncodableVector extendedStamps = new Asn1EncodableVector();
            Asn1EncodableVector extended2Stamps = new Asn1EncodableVector();
            Asn1EncodableVector archiveStamps = new Asn1EncodableVector();

            foreach (CMSTimestamp timestamp in this.timestamps)
            {
                Asn1Object obj = timestamp.SignedData.Save().ToAsn1Object();
                switch (timestamp.Type)
                {
                    case TimestampType.Content:
                        contentStamps.Add(obj);
                        break;
                    case TimestampType.Signature:
                        signatureStamps.Add(obj);
                        break;
                    case TimestampType.ExtendedType1:
                        extendedStamps.Add(obj);
                        break;
                    case TimestampType.ExtendedType2:
                        extended2Stamps.Add(obj);
                        break;
                    case TimestampType.Archive:
                        archiveStamps.Add(obj);
                        break;
                }
            }

            if (contentStamps.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.IdAAEtsContentTimestamp, contentStamps);
            }
            if (signatureStamps.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, signatureStamps);
            }
            if (extendedStamps.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.IdAAEtsEscTimeStamp, extendedStamps);
            }
            if (extended2Stamps.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.IdAAEtsCertCrlTimestamp, extended2Stamps);
            }
            if (archiveStamps.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.IdAAEtsArchiveTimestamp, archiveStamps);
            }
        }

        #endregion Update Timestamp Attributes


        /// <summary>
        /// Overloads forward with a null policy, empty credentials and excludeLengthTagsInDigest
        /// true where those are omitted. The ones without a store pass addCRLs false, because the
        /// full overload requires a store when CRLs are added.
        /// </summary>
        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, bool addCRLs, string username, string password)
        {
            AddTimestamp(store, timestampServer, type, null, addCRLs, username, password);
        }

        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, bool addCRLs)
        {
            AddTimestamp(store, timestampServer, type, null, addCRLs, "", "");
        }

        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, DerObjectIdentifier policyOid, bool addCRLs, string username, string password)
        {
            AddTimestamp(store, timestampServer, type, policyOid, addCRLs, true, username, password);
        }

        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, DerObjectIdentifier policyOid, bool addCRLs)
        {
            AddTimestamp(store, timestampServer, type, policyOid, addCRLs, true, "", "");
        }

        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, DerObjectIdentifier policyOid, bool addCRLs, bool excludeLengthTagsInDigest)
        {
            AddTimestamp(store, timestampServer, type, policyOid, addCRLs, excludeLengthTagsInDigest, "", "");
        }

        /// <summary>
        /// Requests a timestamp over this signature's imprint for the given type, hashed with a
        /// fixed digest OID regardless of this signer's digest algorithm. Setting
        /// excludeLengthTagsInDigest true selects the stripped attribute encodings (brokenVersion
        /// false), and false selects the full encodings. It optionally adds CRL-based validation
        /// data to the token's own signers, then appends the token and rewrites the timestamp
        /// attributes.
        /// </summary>
        public void AddTimestamp(IX509CertificateStore store, string timestampServer, TimestampType type, DerObjectIdentifier policyOid, bool addCRLs, bool excludeLengthTagsInDigest, string username, string password)
        {
            if (addCRLs && store == null)
            {
                throw new ArgumentNullException("store");
            }
            if (timestampServer == null)
            {
                throw new ArgumentNullException("timestampServer");
            }
            // Content and Archive types reach the default branch of CalculateTimestampDigest and
            // throw before any request is sent.
            byte[] digest = CalculateTimestampDigest(type, "2.16.840.1.101.3.4.2.1", excludeLengthTagsInDigest == false);
            TimeStampToken token = TimestampQuery.GetTimestamp(timestampServer, digest, policyOid, username, password);

            if (addCRLs)
            {
                CompleteVerificationOptions options = new CompleteVerificationOptions();
                options.UseCRL = true;
                options.UseOCSP = false;
                options.ReferencesOnly = false;
                // The token's signers are updated before the token is stored and re-encoded by
                // UpdateTimestampAttributes.
                foreach (CMSSignature signature in token.SignedData)
                {
                    signature.AddCompleteVerificationReferences(store, options);
                }
            }

            timestamps.Add(new CMSTimestamp(token.SignedData, type));
            UpdateTimestampAttributes();
        }

        public void AddTimestamp(string timestampServer, TimestampType type, string username, string password)
        {
            AddTimestamp(null, timestampServer, type, null, false, username, password);
        }

        public void AddTimestamp(string timestampServer, TimestampType type)
        {
            AddTimestamp(null, timestampServer, type, null, false, "", "");
        }

        public void AddTimestamp(string timestampServer, TimestampType type, DerObjectIdentifier policyOid)
        {
            AddTimestamp(null, timestampServer, type, policyOid, false, "", "");
        }

        public void AddTimestamp(string timestampServer, TimestampType type, DerObjectIdentifier policyOid, string username, string password)
        {
            AddTimestamp(null, timestampServer, type, policyOid, false, username, password);
        }
        #endregion Timestamp

        #region Load and save

        /// <summary>
        /// Replaces all signer state from a SignerInfo. Caches and collections are reset before the
        /// attribute loaders run, because LoadUnsignedAttributes appends counter-signatures and
        /// timestamps and fills the new validationData. signerIdentifier is taken from the
        /// SignerInfo, so SignerIdentifier no longer needs a cached certificate.
        /// </summary>
        public void Load(SignerInfo signerInfo)
        {
            this.signerIdentifier = signerInfo.SignerID;
            this.signatureAlgorithm = AlgorithmIdentifier.GetInstance(signerInfo.DigestEncryptionAlgorithm.ToAsn1Object());
            this.digestAlgorithm = AlgorithmIdentifier.GetInstance(signerInfo.DigestAlgorithm.ToAsn1Object());
            this.signedAttributes = new CMSAttributes(signerInfo.AuthenticatedAttributes);
            this.unsignedAttributes = new CMSAttributes(signerInfo.UnauthenticatedAttributes);
            this.validationData = new CMSCertificateValidation(this);
            this.counterSignatures.Clear();
            this.timestamps = new CMSTimestampList();
            this.cachedSignerCertificate = null;

            // encryptedDigest is set before the loaders run, so counter-signatures loaded below
            // already have their parent's signature value available.
            this.encryptedDigest = signerInfo.EncryptedDigest.GetOctets();

            LoadSignedAttributes();
            LoadUnsignedAttributes();

        }

        /// <summary>
        /// Re-encodes this signer as a SignerInfo. The counter-signature attribute is rebuilt on
        /// every call from counterSignatures, each child saved recursively, so children added or
        /// signed since the last save are picked up and cleared ones disappear. Empty attribute
        /// sets are written as absent rather than as empty sets.
        /// </summary>
        public SignerInfo Save()
        {
            this.unsignedAttributes.Remove(PkcsObjectIdentifiers.Pkcs9AtCounterSignature);
            Asn1EncodableVector unsignedAttr = new Asn1EncodableVector();

            foreach (CMSSignature counterSignature in counterSignatures)
            {
                unsignedAttr.Add(counterSignature.Save());
            }

            // With no children, the attribute stays removed after the Remove call above.
            if (unsignedAttr.Count > 0)
            {
                unsignedAttributes.SetValues(PkcsObjectIdentifiers.Pkcs9AtCounterSignature, unsignedAttr);
            }

            // SignerIdentifier must be resolvable here, either loaded from a SignerInfo or derived
            // from a cached certificate.
            return new SignerInfo(SignerIdentifier, DigestAlgorithm,
                this.SignedAttributes.Count > 0 ? this.SignedAttributes.attributes : null,
                SignatureAlgorithm, new DerOctetString(this.encryptedDigest),
                this.UnsignedAttributes.Count > 0 ? this.UnsignedAttributes.attributes : null);
        }

        #endregion Load and save
    }
}
