/*
 * Wraps one digital signature as a serializable item of a SignedData element, built from a CMS
 * signature, a PDF signature or an XML signature, with its counter signatures nested as further
 * Signature objects. Each building constructor finds the signer certificate in the owning
 * SignedData's certificate store, builds the signer identity and attributes, and then calls the
 * matching Verify overload. Verify fills in the signature type, the signing time and a Status.
 * Failures of known exception kinds become status values through CoverException instead of being
 * thrown. XmlCompileCore and XmlParseCore write and read the same field elements, so a verified
 * result can be stored and reloaded without its crypto object.
 */
namespace JALLELIX.ESign
{
    using JALLELIX.Security.Cryptography;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.Cms;
    using Org.BouncyCastle.Math;
    using JALLELIX.Security.Cryptography.CMS;
    using JALLELIX.Security.Cryptography.Document.pdf;
    using JALLELIX.Security.Cryptography.Tsp;
    using JALLELIX.Security.Cryptography.X509;
    using JALLELIX.Security.Cryptography.X509.Store;
    using JALLELIX.Security.Cryptography.Xml;
    using JALLELIX.Security.Cryptography.Xml.Xades;
    using JALLELIX.Xml;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Represents the signature of the ESign <see cref="SignedData"/> element.
    /// </summary>
    [Serializable]
    public sealed class Signature : ItemBase, IEnumerable<Signature>
    {
        /* Node name */
        private const string NODE_SIGNATURE = "Signature";


        /* Signature's info fields */
        private const string FIELD_TYPE = "Type";
        /// <summary>
        /// Element names written by XmlCompileCore and looked up by XmlParseCore; changing one
        /// breaks reading of previously written output.
        /// </summary>
        private const string FIELD_TIME = "Time";
        private const string FIELD_SIGNER = "Signer";
        private const string FIELD_STATUS = "Status";
        private const string FIELD_ATTRIBUTES = "Attributes";
        /// <summary>
        /// Wrapper element that holds the serialized counter signatures, each as a nested Signature
        /// element.
        /// </summary>
        private const string FIELD_SUBSIGNATURES = "CounterSignatures";
        private const string FIELD_DIGEST_ALGORITHM = "DigestAlgorithm";


        /* Digest algorithm OIDs */
        private static string SHA1 = "1.3.14.3.2.26";
        private static string SHA256 = "2.16.840.1.101.3.4.2.1";


        /* Signature properties */
        private List<Signature> counterSignatures;
        private SignedData signedData;
        /// <summary>
        /// None means the type is not yet known; the CMS and XML Verify overloads treat it as a
        /// request to infer the type from the signature's contents.
        /// </summary>
        private SignatureType type = SignatureType.None;
        private Identity signer;
        /// <summary>
        /// Stays null until a Verify overload or XmlParseCore sets it; XmlCompileCore omits the
        /// Time element while it is null.
        /// </summary>
        private DateTime? time = null;
        private AttributeCollection attributes;
        private Status status;
        /// <summary>
        /// Holds the CMSSignature, the first CMS signature inside the PDF (or null when there is
        /// none), or the XML signature, depending on the constructor; it stays null after XML
        /// parsing.
        /// </summary>
        private object cryptoObject;
        private string digestAlgorithm;
        /// <summary>
        /// Only the CMS constructor sets this, so SigningCertificate returns null for PDF, XML and
        /// parsed signatures.
        /// </summary>
        private X509Certificate signingCertificate;

        /// <summary>
        /// Creates an empty signature whose fields are filled later by XmlParseCore; type stays
        /// None and no verification runs.
        /// </summary>
        internal Signature(SignedData signedData)
            : base(NODE_SIGNATURE, signedData.TargetNamespace)
        {
            this.signedData = signedData;
            this.signer = new Identity(FIELD_SIGNER, this.TargetNamespace);
            this.attributes = new AttributeCollection(FIELD_ATTRIBUTES, this.TargetNamespace);
            this.status = new Status(FIELD_STATUS, this.TargetNamespace);

            this.counterSignatures = new List<Signature>();
        }

        /// <summary>
        /// The certificate must be resolved before Identity is built, and Verify runs after the
        /// attributes are extracted; a missing certificate throws before any status exists.
        /// </summary>
        internal Signature(SignedData signedData, SignatureType type, CMSSignature signature, params string[] extractAttrOids)
            : base(NODE_SIGNATURE, signedData.TargetNamespace)
        {
            this.signedData = signedData;
            this.cryptoObject = signature;
            this.type = type;
            this.digestAlgorithm = signature.DigestAlgorithm.ObjectID.Id;
            this.signingCertificate = GetSigningCertificate(signature);
            this.signer = new Identity(FIELD_SIGNER, this.TargetNamespace, this.signingCertificate);

            // Only the unsigned attributes whose OIDs appear in extractAttrOids are copied into
            // the collection.
            this.attributes = new AttributeCollection(FIELD_ATTRIBUTES, this.TargetNamespace,
                 signature.UnsignedAttributes, extractAttrOids);
            this.status = Verify(signature);

            // Pre-sizes the list with the reported counter signature count; the loop below adds
            // one entry for each counter signature the CMS signature enumerates.
            this.counterSignatures = new List<Signature>(signature.CounterSignatureCount);

            // Each counter signature receives the same type and OID filter and is verified
            // independently through the same constructor.
            foreach (CMSSignature counterSignature in signature)
            {
                this.counterSignatures.Add(new Signature(signedData, type, counterSignature, extractAttrOids));
            }
        }

        internal Signature(SignedData signedData, PdfPKCS7 pkcs7, params string[] extractAttrOids)
            : base(NODE_SIGNATURE, signedData.TargetNamespace)
        {
            this.signedData = signedData;
            // Stores the first CMS signature of the PDF's signed data, or null; Verify(PdfPKCS7)
            // reads signature timestamps only when this is non-null.
            this.cryptoObject = pkcs7.SignedData != null && pkcs7.SignedData.SignatureCount > 0 ?
                pkcs7.SignedData[0] : null;
            this.type = SignatureType.BasicSignature;
            // The digest is recorded as HashingHelper.SHA1OID and is not read from the PDF
            // structure.
            this.digestAlgorithm = HashingHelper.SHA1OID;

            // Unlike the CMS path, the certificate comes directly from the PDF object instead of
            // the store, and its absence throws before verification.
            if (pkcs7.SigningCertificate == null)
                throw new Exception("Signing certificate not found");

            this.signer = new Identity(FIELD_SIGNER, this.TargetNamespace, pkcs7.SigningCertificate);
            this.attributes = new AttributeCollection(FIELD_ATTRIBUTES, this.TargetNamespace);

            // Reason and Location are PDF dictionary strings, not CMS attributes; they are stored
            // as UTF-8 bytes under their PdfAttributes keys only when requested and non-empty.
            if (extractAttrOids != null)
            {
                foreach (string attrOid in extractAttrOids)
                {
                    if (attrOid == PdfAttributes.Reason && !string.IsNullOrEmpty(pkcs7.Reason))
                        this.attributes[attrOid] = System.Text.Encoding.UTF8.GetBytes(pkcs7.Reason);

                    if (attrOid == PdfAttributes.Location && !string.IsNullOrEmpty(pkcs7.Location))
                        this.attributes[attrOid] = System.Text.Encoding.UTF8.GetBytes(pkcs7.Location);
                }
            }

            this.status = Verify(pkcs7);
            this.counterSignatures = new List<Signature>();
        }

        /// <summary>
        /// Unlike the CMS path, the resolved certificate is passed only to Identity and is not kept
        /// in signingCertificate.
        /// </summary>
        internal Signature(SignedData signedData, SignatureType type, JALLELIX.Security.Cryptography.Xml.Signature signature)
            : base(NODE_SIGNATURE, signedData.TargetNamespace)
        {
            this.signedData = signedData;
            this.cryptoObject = signature;
            this.type = type;
            this.digestAlgorithm = HashingHelper.SHA1OID;
            X509Certificate cert = GetSigningCertificate(signature);
            this.signer = new Identity(FIELD_SIGNER, this.TargetNamespace, cert);
            this.attributes = new AttributeCollection(FIELD_ATTRIBUTES, this.TargetNamespace);
            this.status = Verify(signature);

            this.counterSignatures = new List<Signature>();

            // Each XAdES counter signature is reloaded into a new XML signature bound to the same
            // owner document, then wrapped and verified recursively with the parent's type.
            foreach (CounterSignature counterSignature in signature.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CounterSignatures)
            {
                JALLELIX.Security.Cryptography.Xml.Signature counterSig = new JALLELIX.Security.Cryptography.Xml.Signature(signature.OwnerDocument);
                counterSig.LoadXml(counterSignature.Signature);

                this.counterSignatures.Add(new Signature(signedData, type, counterSig));
            }
        }

        /// <summary>
        /// Finds the signer certificate from the CMS SignerIdentifier: a tagged identifier carries
        /// a subject key identifier, an untagged one carries issuer and serial number. The first
        /// store match is returned, and no match throws.
        /// </summary>
        private X509Certificate GetSigningCertificate(CMSSignature signature)
        {
            X509CertStoreSelector selector = new X509CertStoreSelector();
            SignerInfo info = signature.Save();

            if (info.SignerID.IsTagged)
            {
                // The tagged choice wraps an octet string whose bytes are the subject key
                // identifier to match.
                Asn1OctetString os = Asn1OctetString.GetInstance(info.SignerID.ID);
                selector.SubjectKeyIdentifier = os.GetOctets();
            }
            else
            {
                IssuerAndSerialNumber ias = IssuerAndSerialNumber.GetInstance(info.SignerID.ID);
                selector.Issuer = ias.Name;
                selector.SerialNumber = ias.SerialNumber;
            }

            IList<X509Certificate> selected = this.signedData.Store.List.GetMatches(selector);

            if (selected.Count == 0)
                throw new Exception("Signing certificate not found");

            return selected[0];
        }

        /// <summary>
        /// Finds the XML signer certificate. With no SigningCertificate property it tries every
        /// store certificate's public key against the signature and keeps the first that checks
        /// out. Otherwise it matches only the first CertID by issuer name and serial number. Either
        /// way, finding nothing throws.
        /// </summary>
        private X509Certificate GetSigningCertificate(JALLELIX.Security.Cryptography.Xml.Signature signature)
        {
            X509Certificate cert = null;

            if (signature.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Count == 0)
            {
                foreach (X509Certificate checkCert in this.signedData.Store.List)
                {
                    // The false argument asks for a check of the signature value against this key
                    // alone, which is enough to pick out the signer among candidates.
                    if (signature.CheckSignature(checkCert.PublicKey.GetAlgorithm(), false))
                    {
                        cert = checkCert;
                        break;
                    }
                }
            }
            else
            {
                CertID certId = signature.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate[0];
                X509CertStoreSelector selector = new X509CertStoreSelector();

                selector.Issuer = new Org.BouncyCastle.Asn1.X509.X509Name(certId.IssuerSerial.X509IssuerName.Name);
                // The serial number from the XML reference is converted to a BouncyCastle integer
                // so it compares with store certificates in the same form.
                selector.SerialNumber = new DerInteger(new BigInteger(certId.IssuerSerial.X509SerialNumber.SerialNumber));
                cert = X509StoreUtil.FindFirstCertificate(this.signedData.Store.List, selector);
            }

            if (cert == null)
                throw new Exception("Signing certificate not found");

            return cert;
        }

        /// <summary>
        /// Maps a verification exception to a status type and detail text and returns true; for any
        /// other exception it leaves both untouched and returns false so the caller rethrows.
        /// Checks run in order, so the first matching type wins.
        /// </summary>
        private bool CoverException(Exception ex, ref StatusType type, ref string detail)
        {
            if (ex is WebException)
            {
                type = StatusType.ConnectionFailed;
                detail = "Connection for requesting timestamp or online certificate status failed.";
            }
            else if (ex is CryptographyException)
            {
                if (ex is CertificateRevokedException)
                    type = StatusType.CertificateRevoked;
                else if (ex is CertificateExpiredException)
                    type = StatusType.CertificateExpired;
                else if (ex is CertificateNotYetValidException)
                    type = StatusType.CertificateNotYetValid;
                else if (ex is IssuerNotFoundException)
                    type = StatusType.IssuerNotFound;
                else if (ex is DataSourceNotSetException)
                    type = StatusType.DataSourceNotSet;
                else if (ex is SignatureValidationException)
                    type = StatusType.ValidationFailed;
                else if (ex is CertificateInvalidSignature)
                    type = StatusType.CertificateInvalid;
                else
                    type = StatusType.Unknown;

                // For crypto errors the exception message becomes the status detail, so its
                // wording is shown to users as is.
                detail = ex.Message;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Infers the type when it is None, takes the signing time from the XML signature, then
        /// checks the signature. The result is Invalid with the default detail unless the check
        /// passes or a known exception is mapped.
        /// </summary>
        private Status Verify(JALLELIX.Security.Cryptography.Xml.Signature signature)
        {
            StatusType statusType = StatusType.Invalid;
            string detail = "Signature is invalid.";

            // Each step of the ladder needs the previous one: for example, a signing certificate
            // reference plus a signature timestamp plus a refs timestamp gives ExtendedSignature,
            // and an archive timestamp with those makes it ArchivalSignature.
            if (this.type == SignatureType.None)
            {
                this.type = SignatureType.BasicSignature;

                if (signature.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Count > 0)
                {
                    this.type = SignatureType.AdvancedSignature;

                    if (signature.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamps.Count > 0)
                    {
                        this.type = SignatureType.AdvancedSignatureWithTime;

                        if (signature.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.Count > 0 ||
                            signature.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RefsOnlyTimeStamp.Count > 0)
                        {
                            this.type = SignatureType.ExtendedSignature;

                            if (signature.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.ArchiveTimeStamps.Count > 0)
                                this.type = SignatureType.ArchivalSignature;
                        }
                    }
                }
            }

            this.time = signature.SigningTime;

            // Relies on enum order: a type above Basic is checked only if it has a signing
            // certificate reference, otherwise it stays Invalid without a check.
            if (this.type == SignatureType.BasicSignature || (this.type > SignatureType.BasicSignature &&
                signature.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.Count > 0))
            {
                try
                {
                    if (signature.CheckSignature(true))
                    {
                        statusType = StatusType.Valid;
                        detail = "Signature is valid.";
                    }
                }
                catch (Exception ex)
                {
                    if (!CoverException(ex, ref statusType, ref detail))
                        throw;
                }
            }

            return new Status(FIELD_STATUS, this.TargetNamespace, statusType, detail);
        }

        /// <summary>
        /// Takes the earliest signature timestamp time, falls back to the PDF signing date, and
        /// verifies against the store. Exceptions thrown while reading timestamps are mapped the
        /// same way as verification errors.
        /// </summary>
        private Status Verify(PdfPKCS7 pkcs7)
        {
            StatusType statusType = StatusType.Invalid;
            string detail = "Signature is invalid.";

            try
            {
                if (this.cryptoObject != null)
                {
                    foreach (CMSTimestamp timestamp in pkcs7.SignedData[0].Timestamps.Get(TimestampType.SignatureTimestamp))
                    {
                        // Keeps the earliest generation time: timestamps at t2 then t1, with t1
                        // earlier, leave time at t1.
                        if (!this.time.HasValue || timestamp.TimeStampInfo.GenTime < time.Value)
                            this.time = timestamp.TimeStampInfo.GenTime;
                    }
                }

                if (!this.time.HasValue)
                {
                    this.time = pkcs7.SignDate;
                }

                // The store's certificate list is wrapped as a certificate store so the PDF
                // verifier can build the chain from it.
                if (pkcs7.Verify(new X509CertificateCollectionStore(this.signedData.Store.List)))
                {
                    statusType = StatusType.Valid;
                    detail = "Signature is valid.";
                }
            }
            catch (Exception ex)
            {
                if (!CoverException(ex, ref statusType, ref detail))
                    throw;
            }

            return new Status(FIELD_STATUS, this.TargetNamespace, statusType, detail);
        }

        /// <summary>
        /// Infers the type when it is None, sets the signing time, then tries verification from the
        /// inferred form down to Basic. The type is lowered to the first form that validates.
        /// </summary>
        private Status Verify(CMSSignature signature)
        {
            VerificationOptions options = new VerificationOptions();
            options.Form = SignatureForm.None;
            // Every store certificate is passed as trusted, so chain building is anchored on the
            // SignedData's own store.
            options.IgnoreTSPExtendedKeyUsageCriticality = true;
            options.TrustedCertificates.AddRange(this.signedData.Store.List);

            if (this.type == SignatureType.None)
            {
                this.type = SignatureType.BasicSignature;

                if (signature.SignedAttributes.Count > 0)
                {
                    this.type = SignatureType.AdvancedSignature;

                    // Timestamps only raise the type: archive first gives ArchivalSignature, and a
                    // later signature timestamp does not lower it because the type is already past
                    // AdvancedSignatureWithTime.
                    foreach (CMSTimestamp timestamp in signature.Timestamps)
                    {
                        if (this.type < SignatureType.AdvancedSignatureWithTime && timestamp.Type == TimestampType.SignatureTimestamp)
                        {
                            this.type = SignatureType.AdvancedSignatureWithTime;
                        }
                        else if (this.type < SignatureType.ExtendedSignature && (timestamp.Type == TimestampType.CompleteCertificateRefTimestamp ||
                            timestamp.Type == TimestampType.CompleteRevocationRefTimestamp))
                        {
                            this.type = SignatureType.ExtendedSignature;
                        }
                        else if (this.type < SignatureType.ArchivalSignature && timestamp.Type == TimestampType.ArchiveTimestamp)
                        {
                            this.type = SignatureType.ArchivalSignature;
                        }
                    }
                }
            }

            foreach (CMSTimestamp timestamp in signature.Timestamps.Get(TimestampType.SignatureTimestamp))
            {
                if (!this.time.HasValue || timestamp.TimeStampInfo.GenTime < time.Value)
                    this.time = timestamp.TimeStampInfo.GenTime;
            }

            // With no signature timestamp, the first timestamp of any kind is used, and without
            // timestamps the signed signing time is used, which may leave time null.
            if (!this.time.HasValue)
            {
                if (signature.Timestamps.Count > 0)
                    time = signature.Timestamps[0].TimeStampInfo.GenTime;
                else
                    this.time = signature.SigningTime;
            }

            StatusType statusType = StatusType.Invalid;
            string detail = "Signature is invalid.";

            // Example: an ArchivalSignature that fails as archival and extended but passes as
            // AdvancedSignatureWithTime ends with that type and Valid. The cast assumes matching
            // numbers in SignatureType and SignatureForm, and if no form passes, the status shows
            // the last mapped exception or the default Invalid.
            for (SignatureType tryForm = this.type; tryForm >= SignatureType.BasicSignature; tryForm--)
            {
                options.Form = (SignatureForm)Enum.ToObject(typeof(SignatureForm), tryForm);

                try
                {
                    if (signature.Verify(options) == SignatureValidity.Valid)
                    {
                        this.type = tryForm;
                        statusType = StatusType.Valid;
                        detail = "Signature is valid.";
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (!CoverException(ex, ref statusType, ref detail))
                        throw;
                }
            }

            return new Status(FIELD_STATUS, this.TargetNamespace, statusType, detail);
        }

        #region Properties

        /// <summary>
        /// Gets the counter signature at the specified index.
        /// </summary>
        public Signature this[int index]
        {
            // Indexes direct counter signatures only; an index outside 0 to CounterSignatureCount
            // minus one throws from the list.
            get { return this.counterSignatures[index]; }
        }

        /// <summary>
        /// Gets the <see cref="SignedData"/> element that contains this signature.
        /// </summary>
        public SignedData SignedData
        {
            get { return this.signedData; }
        }

        /// <summary>
        /// Gets the <see cref="SignatureType"/> of this signature.
        /// </summary>
        public SignatureType Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Gets the signer information of this signature.
        /// </summary>
        /// <value>
        /// The <see cref="Identity"/> of the signer of this <see cref="Signature"/>.
        /// </value>
        public Identity Signer
        {
            get { return this.signer; }
        }

        /// <summary>
        /// Gets the signing time of this signature.
        /// </summary>
        /// <value>
        /// The signing time of this <see cref="Signature"/>.
        /// </value>
        public DateTime? Time
        {
            get { return this.time; }
        }

        /// <summary>
        /// Gets the attributes of the signer.
        /// </summary>
        /// <value>
        /// A <see cref="AttributeCollection"/> that contains the attributes of the signer.
        /// </value>
        public AttributeCollection Attributes
        {
            get { return this.attributes; }
        }

        /// <summary>
        /// Gets the signature's status.
        /// </summary>
        /// <value>
        /// The status of this signature.
        /// </value>
        public Status Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// Gets the number of the counter signatures in this signature.
        /// </summary>
        public int CounterSignatureCount
        {
            get { return this.counterSignatures.Count; }
        }

        /// <summary>
        /// Gets the source crypto object associated with this signature.
        /// </summary>
        public object CryptoObject
        {
            get { return this.cryptoObject; }
        }

        /// <summary>
        /// Gets the original name of the digest algorithm.
        /// </summary>
        public string DigestAlgorithm
        {
            // Any OID other than the two constants is shown with a question mark and the raw OID,
            // for example "? (1.2.3)".
            get
            {
                if (this.digestAlgorithm == Signature.SHA1)
                    return "SHA1";

                if (this.digestAlgorithm == Signature.SHA256)
                    return "SHA256";

                return "? (" + this.digestAlgorithm + ")";
            }
        }

        public X509Certificate SigningCertificate
        {
            get { return this.signingCertificate; }
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// Writes the fields of this signature to the XML writer.
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // The type is written as its integer value, so reordering or renumbering SignatureType
            // changes the meaning of stored output.
            writer.WriteElementString(FIELD_TYPE, ((int)this.type).ToString());

            if (this.time.HasValue)
            {
                writer.WriteStartElement(FIELD_TIME);
                writer.WriteValue(this.time.Value);
                writer.WriteEndElement();
            }

            ((IXmlSerializable)this.signer).XmlCompile(writer, options);
            ((IXmlSerializable)this.attributes).XmlCompile(writer, options);
            ((IXmlSerializable)this.status).XmlCompile(writer, options);

            // The wrapper element is written only when counter signatures exist; XmlParseCore
            // treats its absence as an empty list.
            if (this.counterSignatures.Count > 0)
            {
                writer.WriteStartElement(FIELD_SUBSIGNATURES);

                foreach (Signature signature in this.counterSignatures)
                {
                    ((IXmlSerializable)signature).XmlCompile(writer, options);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the fields of this signature from the XML navigator.
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            int intType;

            // Fields missing from the input keep the values set by the constructor, such as type
            // None and time null.
            if (ParseProperty(xmlNavigator, FIELD_TYPE, out intType))
                this.type = (SignatureType)intType;

            DateTime dateTime;

            if (ParseProperty(xmlNavigator, FIELD_TIME, out dateTime))
                time = dateTime;

            XPathNavigator fieldXmlNav = FindProperty(xmlNavigator, this.signer.NodeName);
            if (fieldXmlNav != null)
                ((IXmlSerializable)this.signer).XmlParse(fieldXmlNav);

            fieldXmlNav = FindProperty(xmlNavigator, this.attributes.NodeName);
            if (fieldXmlNav != null)
                ((IXmlSerializable)this.attributes).XmlParse(fieldXmlNav);

            fieldXmlNav = FindProperty(xmlNavigator, this.status.NodeName);
            if (fieldXmlNav != null)
                ((IXmlSerializable)this.status).XmlParse(fieldXmlNav);

            fieldXmlNav = FindProperty(xmlNavigator, FIELD_SUBSIGNATURES);
            if (fieldXmlNav != null)
            {
                foreach (XPathNavigator subNavigator in fieldXmlNav.SelectChildren(XPathNodeType.Element))
                {
                    // Each nested element becomes a fresh Signature tied to the same SignedData
                    // and is appended to the existing list, without verification and without a
                    // crypto object.
                    Signature signature = new Signature(this.signedData);
                    ((IXmlSerializable)signature).XmlParse(subNavigator);
                    this.counterSignatures.Add(signature);
                }
            }
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="Signature"/>.
        /// </summary>
        /// <returns>A <see cref="IEnumerator"/> that iterates through the <see cref="Signature"/>.</returns>
        public IEnumerator<Signature> GetEnumerator()
        {
            // Enumerates the direct counter signatures, not this signature itself or deeper
            // levels.
            return this.counterSignatures.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="Signature"/>.
        /// </summary>
        /// <returns>A <see cref="IEnumerator"/> that iterates through the <see cref="Signature"/>.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.counterSignatures.GetEnumerator();
        }

        #endregion
    }
}
