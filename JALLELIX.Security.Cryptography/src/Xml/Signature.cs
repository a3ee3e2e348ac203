/*
 * Builds, signs and verifies an XML-DSig Signature element whose XAdES qualifying properties live
 * in a DataObject under Objects. Signing runs ComputeSignature, which adds the signer certificate
 * to KeyInfo and SignedProperties. It then calls PrepareSignedInfo, which assigns an Id,
 * recomputes every reference digest through UpdateReferences, and canonicalizes SignedInfo so the
 * key can sign it into SignatureValue. Verification through CheckSignature first checks SignedInfo
 * against SignatureValue, trying keys from KeyInfo through the shared keyInfoEnum/algorithmEnum
 * cursor, and only then rechecks the reference digests. AddCompleteVerificationReferences and
 * AddTimestamp later extend the unsigned properties with timestamps, certificate references and
 * revocation data, and child elements are created lazily on first property access.
 */
namespace JALLELIX.Security.Cryptography.Xml
{
    using JALLELIX.Security.Cryptography;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.Ocsp;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Utilities.IO;
    using JALLELIX.Security.Cryptography.Tsp;
    using JALLELIX.Security.Cryptography.X509;
    using JALLELIX.Security.Cryptography.X509.Store;
    using JALLELIX.Security.Cryptography.Xml.Xades;
    using JALLELIX.Security.Cryptography.Xml.X509;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using CertID = JALLELIX.Security.Cryptography.Xml.Xades.CertID;

    public class Signature : XmlBoundClass
    {
        /// <summary>
        /// Value of the Id attribute. It is also the base for the SignedProperties Id and the
        /// reference Ids, and the Prepare methods fill it with "Signature-" plus a random number
        /// when it is empty.
        /// </summary>
        private string id;
        private CryptoBinary signatureValue;
        private SignedInfo signedInfo;
        private KeyInfo keyInfo;
        private List<DataObject> objects;
        private QualifyingProperties qualifyingProperties;
        /// <summary>
        /// Algorithm URI kept in step with DigestAlgorithm by that property's setter. The signing
        /// and verifying methods in this class read SignedInfo.SignatureMethod.Algorithm instead.
        /// </summary>
        private string signatureAlgorithm;
        /// <summary>
        /// Digest used for the SignedProperties reference added by UpdateReferences and for the
        /// certificate digests in complete certificate references.
        /// </summary>
        private AlgorithmIdentifier digestAlgorithm;
        private XmlResolver resolver;
        /// <summary>
        /// Cursor over KeyInfo items. Together with algorithmEnum it lets GetNextAlgorithm resume
        /// where the previous call stopped, and ResetAlgorithmEnumeration clears both.
        /// </summary>
        private IEnumerator<KeyInfoItem> keyInfoEnum;
        private IEnumerator<ICryptoAlgorithm> algorithmEnum;
        /// <summary>
        /// Shared by every instance and created on first use by GetRandomNumber.
        /// </summary>
        private static Random random = null;

        public Signature(XmlDocument doc)
            : this(doc, "Signature")
        {
        }

        /// <summary>
        /// Registers the Id attribute, the three child elements and the Object list for XML
        /// binding. It then sets the default digest OID together with the signature URI that the
        /// DigestAlgorithm setter pairs with that OID.
        /// </summary>
        protected Signature(XmlDocument doc, string localName)
            : base(doc, localName, "http://www.w3.org/2000/09/xmldsig#")
        {
            // Register Child
            RegisterChild("Id", XmlNodeType.Attribute);
            RegisterChild("SignedInfo", XmlNodeType.Element);
            RegisterChild("SignatureValue", XmlNodeType.Element);
            RegisterChild("KeyInfo", XmlNodeType.Element);
            // Reading Objects here creates the list, so the registered list is the same instance
            // that later calls add to.
            RegisterList("Object", Objects);
            digestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("1.3.14.3.2.26"), DerNull.Instance);
            signatureAlgorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        }

        /// <summary>
        /// Reports empty only when no child holds content. The Id attribute is not checked, so a
        /// signature that has only an Id still counts as empty.
        /// </summary>
        public override bool IsEmpty()
        {
            if (signatureValue != null && !signatureValue.IsEmpty())
            {
                return false;
            }
            if (signedInfo != null && !signedInfo.IsEmpty())
            {
                return false;
            }
            if (keyInfo != null && !keyInfo.IsEmpty())
            {
                return false;
            }
            if (objects != null && objects.Count > 0)
            {
                return false;
            }
            if (qualifyingProperties != null && !qualifyingProperties.IsEmpty())
            {
                return false;
            }
            return true;
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Each child getter creates its element on first read, so merely inspecting a property
        /// allocates the child.
        /// </summary>
        public CryptoBinary SignatureValue
        {
            get
            {
                if (signatureValue == null)
                {
                    signatureValue = new CryptoBinary(OwnerDocument, "SignatureValue", NamespaceUri);
                }
                return signatureValue;
            }
            internal set { signatureValue = value; }
        }

        public SignedInfo SignedInfo
        {
            get
            {
                if (signedInfo == null)
                {
                    signedInfo = new SignedInfo(this);
                }
                return signedInfo;
            }
            internal set { signedInfo = value; }
        }

        public KeyInfo KeyInfo
        {
            get
            {
                if (keyInfo == null)
                {
                    keyInfo = new KeyInfo(OwnerDocument);
                }
                return keyInfo;
            }
            internal set { keyInfo = value; }
        }

        public IList<DataObject> Objects
        {
            get
            {
                if (objects == null)
                {
                    objects = new List<DataObject>();
                }
                return objects;
            }
        }

        /// <summary>
        /// Finds or creates the XAdES QualifyingProperties and caches it. It scans every object and
        /// keeps the last one whose properties are non-empty. If none qualifies, it creates a new
        /// DataObject and appends it to Objects, so reading this property, or SigningTime through
        /// it, can add an Object to the signature.
        /// </summary>
        public QualifyingProperties QualifyingProperties
        {
            get
            {
                if (qualifyingProperties == null)
                {
                    lock (this)
                    {
                        foreach (DataObject obj in Objects)
                        {
                            if (!obj.QualifyingProperties.IsEmpty())
                            {
                                qualifyingProperties = obj.QualifyingProperties;
                            }
                        }
                        if (qualifyingProperties == null)
                        {
                            DataObject obj = new DataObject(OwnerDocument);
                            qualifyingProperties = obj.QualifyingProperties;
                            // Target and the SignedProperties Id are set only when Id is non-empty
                            // at this first access. UpdateReferences later supplies the
                            // SignedProperties Id if it is still empty.
                            if (!string.IsNullOrEmpty(id))
                            {
                                qualifyingProperties.Target = "#" + id;
                                qualifyingProperties.SignedProperties.Id = id + "-SignedProperties";
                            }
                            Objects.Add(obj);
                        }
                    }
                }
                return qualifyingProperties;
            }
        }

        public string SignatureAlgorithm
        {
            get { return signatureAlgorithm; }
            set { signatureAlgorithm = value; }
        }

        public AlgorithmIdentifier DigestAlgorithm
        {
            get { return digestAlgorithm; }
            // For the two recognised OIDs, this also switches SignatureAlgorithm to the matching
            // RSA URI. Any other OID leaves SignatureAlgorithm as it was, and the value must not
            // be null because its ObjectID is read at once.
            set
            {
                digestAlgorithm = value;
                switch (digestAlgorithm.ObjectID.Id)
                {
                    case "1.3.14.3.2.26":
                        signatureAlgorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
                        break;
                    case "2.16.840.1.101.3.4.2.1":
                        signatureAlgorithm = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                        break;
                }
            }
        }

        /// <summary>
        /// Reads and writes through QualifyingProperties, so even a read creates the
        /// qualifying-properties Object when none exists. AddCompleteVerificationReferences passes
        /// this time to the CRL revocation check.
        /// </summary>
        public DateTime? SigningTime
        {
            get { return QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime; }
            set { QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime = value; }
        }

        /// <summary>
        /// First tries XmlDocument.GetElementById, which only finds attributes declared as ID.
        /// Failing that, the XPath matches any attribute whose local name is id, Id, iD or ID with
        /// the given value and returns the parent of the first match in document order. It returns
        /// null when neither lookup matches.
        /// </summary>
        public virtual XmlElement GetElementById(string idValue)
        {
            XmlElement element = OwnerDocument.GetElementById(idValue);
            if (element == null)
            {
                string attributeXPath = "//@*[(local-name()='id' or local-name()='Id' or local-name()='iD' or " +
                                        "local-name()='ID') and .=" + ToXPathLiteral(idValue) + "]/..";
                element = (XmlElement)OwnerDocument.SelectSingleNode(attributeXPath);
            }
            return element;
        }

        /// <summary>
        /// Quotes a string for XPath 1.0, which has no escape characters. It uses single quotes
        /// when the value has none, double quotes when it has no double quote, and otherwise a
        /// concat of pieces. For a'b"c the result is concat('a',"'",'b"c'), and null becomes the
        /// empty literal.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                return "''";
            }
            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }
            if (value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Defaults to an XmlSecureResolver that wraps an XmlUrlResolver, with permissions derived
        /// from the document's BaseURI.
        /// </summary>
        public XmlResolver Resolver
        {
            get
            {
                if (resolver == null)
                {
                    resolver = new XmlSecureResolver(new XmlUrlResolver(), OwnerDocument.BaseURI);
                }
                return resolver;
            }
            set { resolver = value; }
        }

        /// <summary>
        /// Recomputes each reference's digest from the current document and compares it byte for
        /// byte with the stored DigestValue, stopping at the first mismatch. With no references it
        /// returns true.
        /// </summary>
        private bool CheckReferenceDigests()
        {
            foreach (Reference reference in this.SignedInfo.References)
            {
                if (!BufferHelper.CompareArray(reference.CalculateHashValue(this), reference.DigestValue.Bytes))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the KeyInfo enumerator on the first call and advances it. It returns null once
        /// all items have been read and keeps doing so until the cursor is reset.
        /// </summary>
        private KeyInfoItem GetNextKeyInfo()
        {
            if (keyInfoEnum == null)
            {
                keyInfoEnum = this.KeyInfo.GetEnumerator();
            }
            if (keyInfoEnum != null && keyInfoEnum.MoveNext())
            {
                return keyInfoEnum.Current;
            }
            return null;
        }

        /// <summary>
        /// Starts GetNextAlgorithm again from the first key; CheckSignature(bool) calls it itself.
        /// </summary>
        public void ResetAlgorithmEnumeration()
        {
            keyInfoEnum = null;
            algorithmEnum = null;
        }

        /// <summary>
        /// Flattens keys across KeyInfo. Each item supplies a key enumerator, and when one runs out
        /// the method clears it and recurses to take the next item's keys. For example, item A with
        /// two keys and item B with one yield A1, A2, B1 and then null.
        /// </summary>
        public ICryptoAlgorithm GetNextAlgorithm()
        {
            if (algorithmEnum == null)
            {
                KeyInfoItem item = GetNextKeyInfo();
                if (item != null)
                {
                    algorithmEnum = item.GetKeyEnumerator();
                }
            }
            if (algorithmEnum != null)
            {
                if (algorithmEnum.MoveNext())
                {
                    return algorithmEnum.Current;
                }
                else
                {
                    algorithmEnum = null;
                    return GetNextAlgorithm();
                }
            }
            return null;
        }

        /// <summary>
        /// Verifies the public-key signature over the canonicalized SignedInfo. It uses the hash
        /// name extracted from the SignatureMethod URI and the raw SignatureValue bytes.
        /// </summary>
        private bool CheckSignedInfo(ICryptoAlgorithm algorithm)
        {
            Stream stm = this.SignedInfo.GetCanonicalizedXml();
            return algorithm.VerifyData(stm,
                IdHelper.ExtractHashAlgorithm(this.SignedInfo.SignatureMethod.Algorithm),
                this.SignatureValue.Bytes);
        }

        /// <summary>
        /// HMAC variant. It builds a keyed digest for the SignatureMethod URI, validates the
        /// declared truncation length, and compares the leading bytes of the MAC with
        /// SignatureValue.
        /// </summary>
        private bool CheckSignedInfo(byte[] hashKey)
        {
            IMacAlgorithm mac = DigestFactory.CreateKeyedDigest(IdHelper.GetOIDByAlgorithmUri(
                this.SignedInfo.SignatureMethod.Algorithm));
            mac.Key = hashKey;
    
            // Check HMAC output size
            int hmacOutputSize = this.SignedInfo.SignatureMethod.HMACOutputLength.Value;
            if (hmacOutputSize <= 0)
            {
                // if not set, use the same size as the hash.
                hmacOutputSize = mac.HashSize;
            }
            // Lengths are in bits and must fill whole bytes. For example, with a 256-bit hash the
            // allowed range is 128 to 256: 160 passes and requires a 20-byte SignatureValue, while
            // 120 fails.
            if (hmacOutputSize % 8 != 0)
            {
                throw new CryptographyException("Invalid hash output size.");
            }
            // The truncated output must be at least 80 bits and at least half the hash size.
            if (hmacOutputSize < Math.Max(80, mac.HashSize / 2) || hmacOutputSize > mac.HashSize)
            {
                throw new CryptographyException("Invalid hash output size.");
            }
            // The stored value must be exactly the truncated length, so a full-length MAC paired
            // with a shorter declared length is rejected.
            if (this.SignatureValue.Bytes.Length != hmacOutputSize / 8)
            {
                throw new CryptographyException("Invalid siganture length.");
            }
    
            Stream stm = this.SignedInfo.GetCanonicalizedXml();
            byte[] hash = mac.ComputeDigest(stm);
            // Only the first SignatureValue.Length bytes of the MAC are compared, which applies
            // the truncation.
            return BufferHelper.CompareArray(this.SignatureValue.Bytes, hash, this.SignatureValue.Bytes.Length);
        }

        /// <summary>
        /// Verifies with a shared HMAC key, checking SignedInfo first and the reference digests
        /// second. On failure it either throws a CryptographyException naming the failing step or
        /// returns false, depending on throwException.
        /// </summary>
        public bool CheckSignature(byte[] key, bool throwException)
        {
            if (!CheckSignedInfo(key))
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid signature.");
                }
                return false;
            }
            if (!CheckReferenceDigests())
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid reference digest.");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same two-step check as the HMAC overload, but with a public key chosen by the caller
        /// instead of keys taken from KeyInfo.
        /// </summary>
        public bool CheckSignature(ICryptoAlgorithm publicKey, bool throwException)
        {
            if (!CheckSignedInfo(publicKey))
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid signature.");
                }
                return false;
            }
            if (!CheckReferenceDigests())
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid reference digest.");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries each key found in KeyInfo until one verifies SignedInfo. No key at all counts as
        /// an invalid signature. The enumeration starts again from the first key on every call.
        /// </summary>
        public bool CheckSignature(bool throwException)
        {
            ResetAlgorithmEnumeration();
            bool signatureValid = false;
            // Stops at the first key that verifies. If none verifies, signatureValid stays false
            // once GetNextAlgorithm returns null.
            do
            {
                ICryptoAlgorithm algorithm = GetNextAlgorithm();
                if (algorithm == null)
                {
                    break;
                }
                signatureValid = CheckSignedInfo(algorithm);
            } while (!signatureValid);
            if (!signatureValid)
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid signature.");
                }
                return false;
            }
            // Reference digests are checked only after some key has verified SignedInfo.
            if (!CheckReferenceDigests())
            {
                if (throwException)
                {
                    throw new CryptographyException("Invalid reference digest.");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires at least one reference. For advanced signatures it ensures a reference to
        /// SignedProperties exists, matched by URI, and then recomputes every reference digest, the
        /// added one included. For example, Id Signature-42 gives SignedProperties Id
        /// Signature-42-SignedProperties, URI #Signature-42-SignedProperties and reference Id
        /// Signature-42-SignedProperties-Reference.
        /// </summary>
        private void UpdateReferences(SigningOptions options)
        {
            if (this.SignedInfo.References.Count == 0)
            {
                throw new CryptographyException(LocalizedStrings.ReferenceRequired);
            }

            if (options.AdvancedSignature)
            {
                bool sp_reference = false;
                // Fills in the SignedProperties Id from the signature Id when it is empty, because
                // the reference URI below points at it.
                if (string.IsNullOrEmpty(QualifyingProperties.SignedProperties.Id))
                {
                    QualifyingProperties.SignedProperties.Id = Id + "-SignedProperties";
                }
                string target = "#" + QualifyingProperties.SignedProperties.Id;
                foreach (Reference item in this.SignedInfo.References)
                {
                    if (item.URI == target)
                    {
                        sp_reference = true;
                        break;
                    }
                }
                if (!sp_reference)
                {
                    Reference reference = new Reference(OwnerDocument);
                    reference.DigestAlgorithm = DigestAlgorithm;
                    reference.URI = target;
                    reference.Id = Id + "-SignedProperties-Reference";
                    reference.Type = "http://uri.etsi.org/01903#SignedProperties";
                    reference.Transforms.Add("http://www.w3.org/TR/2001/REC-xml-c14n-20010315");
                    // Binds the reference to the SignedProperties element itself, so its digest
                    // covers the signing certificate and signing time already placed there.
                    reference.SetReference(QualifyingProperties.SignedProperties.GetXml());
                    this.SignedInfo.References.Add(reference);
                }
            }
            // Runs after all edits so the digests reflect the final content. It overwrites any
            // digests set earlier, and any later change to a referenced element would leave its
            // digest stale.
            foreach (Reference item in this.SignedInfo.References)
            {
                item.DigestValue.Bytes = item.CalculateHashValue(this);
            }
        }

        /// <summary>
        /// Requires a certificate with a private key. The certificate goes into KeyInfo and
        /// SignedProperties before signing, so UpdateReferences digests SignedProperties with it in
        /// place. The method then fetches the private key for the SignatureMethod OID and signs.
        /// </summary>
        public void ComputeSignature(JALLELIX.Security.Cryptography.X509.X509Certificate signerCertificate, SigningOptions options)
        {
            if (!signerCertificate.HasPrivateKey)
            {
                throw new SigningException(LocalizedStrings.CertificateDoesNotHavePrivate);
            }
            AddSignerCertificate(signerCertificate, options);

            ICryptoAlgorithm key = signerCertificate.GetPrivateKey(
                IdHelper.GetOIDByAlgorithmUri(this.SignedInfo.SignatureMethod.Algorithm));
            ComputeSignature(key, options);
        }

        /// <summary>
        /// Appends a new X509Data item to KeyInfo on each call. The SigningCertificate list is
        /// always cleared and then holds this certificate only for advanced signatures, so a plain
        /// signature leaves it empty.
        /// </summary>
        public void AddSignerCertificate(JALLELIX.Security.Cryptography.X509.X509Certificate certificate, SigningOptions options)
        {
            XmlCertificate cert = new XmlCertificate(OwnerDocument);
            cert.Certificate = certificate;
            KeyInfoX509Data keyInfoCert = new KeyInfoX509Data(OwnerDocument);
            keyInfoCert.Certificates.Add(cert);
            this.KeyInfo.Add(keyInfoCert);
            QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Clear();
            if (options.AdvancedSignature)
            {
                QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Add(certificate);
            }
        }

        /// <summary>
        /// Assigns a random Id when none is set, updates the reference digests and returns the
        /// canonicalized SignedInfo bytes that the key signs. It returns null if the canonical
        /// stream yields no bytes.
        /// </summary>
        public byte[] PrepareSignedInfo(SigningOptions options)
        {
            if (string.IsNullOrEmpty(id))
            {
                id = "Signature-" + GetRandomNumber();
            }
            
            UpdateReferences(options);
            Stream stm = this.SignedInfo.GetCanonicalizedXml();
            // Rewinds so the read starts at the first canonical byte.
            stm.Position = 0;

            DigestFactory.CreateDigest(this.SignedInfo.SignatureMethod.Algorithm);
            byte[] tohash = new byte[stm.Length];
            if (stm.Read(tohash, 0, tohash.Length) == 0)
            {
                return null;
            }
            return tohash;
        }

        /// <summary>
        /// Same preparation as PrepareSignedInfo, but it returns the digest of the canonical
        /// SignedInfo under the SignatureMethod algorithm rather than the bytes themselves. Each
        /// call recomputes the reference digests again.
        /// </summary>
        public byte[] PrepareSignedInfoHash(SigningOptions options)
        {
            if (string.IsNullOrEmpty(id))
            {
                id = "Signature-" + GetRandomNumber();
            }

            UpdateReferences(options);
            Stream stm = this.SignedInfo.GetCanonicalizedXml();
            stm.Position = 0;

            IDigestAlgorithm digest = DigestFactory.CreateDigest(this.SignedInfo.SignatureMethod.Algorithm);
            return digest.ComputeDigest(stm);
        }

        /// <summary>
        /// SignedInfo is prepared before the key is checked, so the Id and the reference digests
        /// are already updated even if this throws.
        /// </summary>
        public void ComputeSignature(ICryptoAlgorithm privateKey, SigningOptions options)
        {
            byte[] tohash = PrepareSignedInfo(options);
            if (!privateKey.SupportsSign)
            {
                throw new CryptographyException("Keys does not supports the signing.");
            }
            this.SignatureValue.Bytes = privateKey.SignData(tohash,
                IdHelper.ExtractHashAlgorithm(this.SignedInfo.SignatureMethod.Algorithm));
        }

        /// <summary>
        /// Adds XAdES complete-validation data for the signer's chain. The signer is located from
        /// the first SigningCertificate entry, first in the store and then among certificates
        /// embedded in KeyInfo, and the chain is built from the store. A signature timestamp is
        /// added if none exists. For each chain certificate it then records a CertID (the signer
        /// excluded), optionally the encoded certificate, and CRL or OCSP data when the certificate
        /// is not self-signed.
        /// </summary>
        public void AddCompleteVerificationReferences(IX509CertificateStore store, CompleteVerificationOptions options)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }

            // SigningCertificate is filled only for advanced signatures, so a plain signature
            // fails here.
            if (QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Count == 0)
            {
                throw new CryptographyException(LocalizedStrings.SignerCertificateNotFound);
            }
            SignerSelector selector = new SignerSelector(
                QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate[0]);
            JALLELIX.Security.Cryptography.X509.X509Certificate signer = X509StoreUtil.FindFirstCertificate(store, selector);

            #region Find signer certificate from extra store
            if (signer == null)
            {
                X509CertificateCollectionStore extraStore = new X509CertificateCollectionStore();
                foreach (KeyInfoItem item in KeyInfo)
                {
                    KeyInfoX509Data x509 = item as KeyInfoX509Data;
                    if (x509 != null)
                    {
                        foreach (XmlCertificate cert in x509.Certificates)
                        {
                            extraStore.Add(cert.Certificate);
                        }
                    }
                }
                signer = X509StoreUtil.FindFirstCertificate(extraStore, selector);
            }
            #endregion

            if (signer == null)
            {
                throw new CryptographyException(LocalizedStrings.SignerCertificateNotFound);
            }
            X509CertificateCollectionStore chain = X509StoreUtil.BuildChain(store, signer);
            // A signature timestamp must exist before revocation data is added. A missing one is
            // fetched from TimestampServerUrl, which must then be set.
            if (QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamps.Count == 0)
            {
                if (string.IsNullOrEmpty(options.TimestampServerUrl))
                {
                    throw new CryptographyException(LocalizedStrings.InvalidTimestampUrl);
                }
                AddTimestamp(options.TimestampServerUrl, TimestampType.Signature);
            }
            // Only CertRefs is cleared before the loop. The certificate values and revocation
            // lists below are appended to.
            QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs.CertRefs.Clear();
            // With ReferencesOnly, the value containers are marked not included, leaving only
            // references.
            QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.Included = !options.ReferencesOnly;
            QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.Included = !options.ReferencesOnly;
            foreach (JALLELIX.Security.Cryptography.X509.X509Certificate cert in chain)
            {
                if (!cert.Equals(signer))
                {
                    // This local id is a CertID and hides the signature's id field inside the
                    // loop.
                    CertID id = new CertID(OwnerDocument);
                    id.IssuerSerial.X509IssuerName.Name = cert.IssuerDN.ToString();
                    id.IssuerSerial.X509SerialNumber.SerialNumber = cert.SerialNumber.ToString();
                    // The digest URI and the digest value both come from the DigestAlgorithm OID,
                    // so they match each other.
                    id.CertDigest.DigestMethod = JALLELIX.Security.Cryptography.Xml.DigestMethod.Create(OwnerDocument, 
                        IdHelper.ExtractHashAlgorithmUri(digestAlgorithm.ObjectID.Id));
                    id.CertDigest.DigestValue.Bytes = cert.GetDigest(digestAlgorithm.ObjectID.Id);
                    QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs.CertRefs.Add(id);
                }
                if (!options.ReferencesOnly)
                {
                    EncapsulatedPKIData x509 = new EncapsulatedPKIData(OwnerDocument, Constants.Element.EncapsulatedX509Certificate);
                    x509.Bytes = cert.GetEncoded();
                    QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.EncapsulatedX509Certificates.Add(x509);
                }
                // Self-signed certificates get no revocation data.
                if (!cert.IsSelfSigned)
                {
                    if (options.UseCRL)
                    {
                        // The CRL issuer must be found in the store and must verify the CRL, and
                        // the certificate must not be revoked at SigningTime, otherwise the method
                        // throws. A valid CRL is added to both the references and the values.
                        X509Crl crl = X509Crl.Download(cert);
                        JALLELIX.Security.Cryptography.X509.X509Certificate crlSigner = X509StoreUtil.GetCertificate(store, crl.IssuerDN);
                        if (crlSigner == null)
                        {
                            throw new IssuerNotFoundException(LocalizedStrings.IssuerCertificateNotFound);
                        }
                        if (!crl.Verify(crlSigner.PublicKey.GetAlgorithm()))
                        {
                            throw new CRLException(LocalizedStrings.InvalidCRLSignature);
                        }
                        if (!crl.IsRevoked(cert, SigningTime))
                        {
                            QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs.CRLRefs.Add(crl);
                        }
                        else
                        {
                            throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
                        }
                        QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.CRLValues.Add(crl);
                    }
                    if (options.UseOCSP)
                    {
                        // OCSP also needs the issuer from the store. The response is stored both
                        // as a revocation reference and as a revocation value.
                        JALLELIX.Security.Cryptography.X509.X509Certificate issuer = X509StoreUtil.GetIssuerCertificate(store, cert);
                        if (issuer == null)
                        {
                            throw new IssuerNotFoundException(LocalizedStrings.IssuerCertificateNotFound);
                        }
                        BasicOcspResponse basic = OCSPQuery.GetOCSPResponse(cert, issuer, options.SignOcspRequest);
                        QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs.OCSPRefs.Add(basic);
                        QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.OCSPValues.Add(basic);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the digest that a timestamp covers by feeding canonical XML pieces into one
        /// running digest in a fixed order and then finishing it. It always uses the OID the
        /// constructor sets as the default, not DigestAlgorithm. The Signature type canonicalizes
        /// SignatureValue through the SignedInfo helper, while the other types share one
        /// XmlCanonicalizer.
        /// </summary>
        private byte[] CalculateTimestampDigest(TimestampType type)
        {
            IDigestAlgorithm digest = DigestFactory.CreateDigest("1.3.14.3.2.26");
            byte[] tohash = null;
            XmlCanonicalizer xtr = new XmlCanonicalizer(false, false);
            switch (type)
            {
                // Both XAdES types hash every Reference element in SignedInfo order.
                case TimestampType.XAdESSigned:
                case TimestampType.XAdESUnsigned:
                    foreach (Reference refe in SignedInfo.References)
                    {
                        tohash = Streams.ReadAll(xtr.Canonicalize(refe.GetXml()));
                        digest.TransformBlock(tohash, 0, tohash.Length);
                    }
                    break;
                case TimestampType.Signature:
                    tohash = Streams.ReadAll(JALLELIX.Security.Cryptography.Xml.SignedInfo.Canonicalize(this, SignatureValue.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    break;
                // The order is SignatureValue, each signature timestamp, the complete certificate
                // references and then the complete revocation references. A different order gives
                // a different digest.
                case TimestampType.ExtendedType1:
                    tohash = Streams.ReadAll(xtr.Canonicalize(SignatureValue.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    foreach (TimeStamp ts in QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamps)
                    {
                        tohash = Streams.ReadAll(xtr.Canonicalize(ts.GetXml()));
                        digest.TransformBlock(tohash, 0, tohash.Length);
                    }
                    tohash = Streams.ReadAll(xtr.Canonicalize(QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    tohash = Streams.ReadAll(xtr.Canonicalize(QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    break;
                // Covers only the two reference lists, without SignatureValue or any timestamps.
                case TimestampType.ExtendedType2:
                    tohash = Streams.ReadAll(xtr.Canonicalize(QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    tohash = Streams.ReadAll(xtr.Canonicalize(QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs.GetXml()));
                    digest.TransformBlock(tohash, 0, tohash.Length);
                    break;
                default:
                    throw new NotSupportedException();
            }
            // An empty final block closes the running digest, and its result is returned.
            return digest.TransformFinal(new byte[0], 0, 0);
        }

        /// <summary>
        /// Wraps the token's signed data, serialised through a MemoryStream, in an element named
        /// for the timestamp type and appends it to that type's list. The two XAdES types share the
        /// element name XAdESTimeStamp but go into the unsigned and signed properties respectively.
        /// The canonicalization method is copied from SignedInfo.
        /// </summary>
        private void ImportTimestamp(TimeStampToken token, TimestampType type)
        {
            IList<TimeStamp> list = null;
            string element = null;
            switch (type)
            {
                case TimestampType.Signature:
                    list = QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamps;
                    element = "SignatureTimeStamp";
                    break;
                case TimestampType.ExtendedType1:
                    list = QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp;
                    element = "SigAndRefsTimeStamp";
                    break;
                case TimestampType.ExtendedType2:
                    list = QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RefsOnlyTimeStamp;
                    element = "RefsOnlyTimeStamp";
                    break;
                case TimestampType.XAdESUnsigned:
                    list = QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.AllDataObjectsTimeStamp;
                    element = "XAdESTimeStamp";
                    break;
                case TimestampType.XAdESSigned:
                    list = QualifyingProperties.SignedProperties.SignedSignatureProperties.AllDataObjectsTimeStamp;
                    element = "XAdESTimeStamp";
                    break;
                default:
                    throw new CryptographyException("Unknown timestamp type");
            }
            TimeStamp ts = new TimeStamp(OwnerDocument, element);
            ts.CanonicalizationMethod = CanonicalizationMethod.Create(OwnerDocument, signedInfo.CanonicalizationMethod.Algorithm);
            EncapsulatedPKIData data = new EncapsulatedPKIData(OwnerDocument, "EncapsulatedTimeStamp");
            using (MemoryStream ms = new MemoryStream())
            {
                token.SignedData.Save(ms);
                data.Bytes = ms.ToArray();
            }
            ts.EncapsulatedTimeStamp = data;
            list.Add(ts);
        }

        public void AddTimestamp(string timestampServer, TimestampType type, DerObjectIdentifier policyOid)
        {
            AddTimestamp(timestampServer, type, policyOid, "", "");
        }

        /// <summary>
        /// Computes the digest from the document as it stands, fetches a token for it from the
        /// server and imports it, in that order. The timestamp therefore covers the state at this
        /// call.
        /// </summary>
        public void AddTimestamp(string timestampServer, TimestampType type, DerObjectIdentifier policyOid, string username, string password)
        {
            byte[] data = CalculateTimestampDigest(type);
            TimeStampToken token = TimestampQuery.GetTimestamp(timestampServer,
                data, policyOid, username, password);
            ImportTimestamp(token, type);     
        }

        /// <summary>
        /// The shorter overloads pass a null policy and empty credentials.
        /// </summary>
        public void AddTimestamp(string timestampServer, TimestampType type)
        {
            AddTimestamp(timestampServer, type, "", "");
        }

        public void AddTimestamp(string timestampServer, TimestampType type, string username, string password)
        {
            AddTimestamp(timestampServer, type, null, username, password);
        }

        /// <summary>
        /// Object elements load as DataObject; others use the base mapping.
        /// </summary>
        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            if (element.LocalName == "Object")
            {
                return new DataObject(OwnerDocument);
            }
            return base.CreateChild(element);
        }

        /// <summary>
        /// Seeds the shared generator from the clock ticks, cast to int, on first use. It returns a
        /// value from 0 to int.MaxValue - 1 for default Ids.
        /// </summary>
        protected internal static int GetRandomNumber()
        {
            if (random == null)
            {
                random = new Random((int)DateTime.Now.Ticks);
            }
            return random.Next(int.MaxValue);
        }
    }
}
