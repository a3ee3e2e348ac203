/*
 * Keeps the validation data for a CMS signature's certificate chain, in the forms used for
 * complete certificate and revocation references and for certificate and revocation values.
 * CMSCertificateValidation holds one CMSCertificateValidationItem per chain certificate, and index
 * 0 is always the end certificate. Reference and certificate data are matched to items by
 * position. CRLs and OCSP responses sit in two shared pools, and each item's CrlListId and
 * OcspListId point into those pools by hash. The Update methods fetch and check fresh revocation
 * data, record a reference on the item, and add the data to a pool. The Get methods look up pooled
 * data by that hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.CMS
{
    using Org.BouncyCastle.Asn1.Esf;
    using Org.BouncyCastle.Asn1.X509;
    using Org.BouncyCastle.Asn1.Ocsp;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.Utilities;

    public class CMSCertificateValidation : IEnumerable<CMSCertificateValidationItem>
    {
        /// <summary>
        /// Set once by the constructor; the shown methods do not read it.
        /// </summary>
        private CMSSignature signature;

        /// <summary>
        /// Only stored and returned through ReferenceOnly; nothing else here reads it.
        /// </summary>
        private bool refenceOnly = false;

        /// <summary>
        /// Index 0 is the end certificate once any Assign method has run, and later indexes follow
        /// reference order.
        /// </summary>
        private List<CMSCertificateValidationItem> items = new List<CMSCertificateValidationItem>();
        /// <summary>
        /// CRLs shared by all items, in the order they were added; items find their entries by
        /// hash, not by position.
        /// </summary>
        private IList<X509Crl> crlValues = new List<X509Crl>();
        private IList<BasicOcspResponse> ocspValues = new List<BasicOcspResponse>();

        public CMSCertificateValidation(CMSSignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            this.signature = signature;
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public CMSCertificateValidationItem this[int index]
        {
            get
            {
                return this.items[index];
            }
        }

        public void Add(CMSCertificateValidationItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            this.items.Add(item);
        }

        public void Remove(CMSCertificateValidationItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            this.items.Remove(item);
        }

        internal void Clear()
        {
            this.items.Clear();
        }

        public bool ReferenceOnly
        {
            get
            {
                return refenceOnly;
            }
            set
            {
                refenceOnly = value;
            }
        }

        /// <summary>
        /// All three Assign methods call this first, so the end certificate always takes index 0
        /// and shifts the other items by one.
        /// </summary>
        private void EnsureEndCertItem()
        {
            if (items.Count == 0)
            {
                CMSCertificateValidationItem item = new CMSCertificateValidationItem();
                item.IsEndCert = true;
                items.Add(item);
            }
        }

        public void AssignCertificateReferences(CompleteCertificateRefs certRefs)
        {
            EnsureEndCertItem();

            // skip first one since it's the end cert
            OtherCertID[] otherCerts = certRefs.GetOtherCertIDs();
            for (int i = 0; i < otherCerts.Length; i++)
            {
                // The list grows by one item only when the target slot doesn't exist yet. Existing
                // items are overwritten in place, so repeated calls keep the same items. Example:
                // with an empty list and 3 IDs, index 0 is the end certificate and items 1 to 3
                // are added, giving 4 items.
                if (items.Count == i + 1)
                    items.Add(new CMSCertificateValidationItem());
                items[i + 1].Identifier = new CMSSignerIdentifier(otherCerts[i]);
            }
        }

        public CompleteCertificateRefs GetCertificateReferences()
        {
            List<OtherCertID> list = new List<OtherCertID>();
            // skip the end cert
            foreach (CMSCertificateValidationItem item in items)
            {
                // Non-end items are added in list order, so the output order is the order
                // AssignCertificateReferences filled.
                if (!item.IsEndCert)
                    list.Add(item.GetCertId());
            }

            return new CompleteCertificateRefs(list);
        }

        /// <summary>
        /// Like the references, value i goes into item i + 1, because GetCertificateValues leaves
        /// out the end certificate.
        /// </summary>
        public void AssignCertificateValues(CertificateValues certificateValues)
        {
            EnsureEndCertItem();

            X509CertificateStructure[] certs = certificateValues.GetCertificates();
            for (int i = 0; i < certs.Length; i++)
            {
                if (items.Count == i + 1)
                    items.Add(new CMSCertificateValidationItem());
                items[i + 1].Certificate = new X509Certificate(certs[i]);
            }
        }

        public CertificateValues GetCertificateValues()
        {
            List<X509CertificateStructure> list = new List<X509CertificateStructure>();
            foreach (CMSCertificateValidationItem item in items)
            {
                // Items with no certificate are left out, so the output may be shorter than the
                // item list and does not line up with index i + 1.
                if (item.Certificate != null && !item.IsEndCert)
                    list.Add(item.Certificate.GetStructure());
            }

            // Returns null rather than an empty CertificateValues, so callers must check for null.
            if (list.Count == 0)
                return null;

            return new CertificateValues(list);
        }

        public void AssignRevocationReferences(CompleteRevocationRefs revocationReferences)
        {
            EnsureEndCertItem();

            CrlOcspRef[] crls = revocationReferences.GetCrlOcspRefs();
            for (int i = 0; i < crls.Length; i++)
            {
                // Unlike the certificate references, revocation reference i goes into item i,
                // because the end certificate carries revocation data too. With an empty list, the
                // item added by EnsureEndCertItem receives reference 0.
                if (items.Count == i)
                    items.Add(new CMSCertificateValidationItem());
                items[i].CrlListId = crls[i].CrlIDs;
                items[i].OcspListId = crls[i].OcspIDs;
            }
        }

        public CompleteRevocationRefs GetRevocationReferences()
        {
            List<CrlOcspRef> list = new List<CrlOcspRef>();
            // One reference per item, end certificate included, so the count and order match
            // AssignRevocationReferences. Either list on an item may be null.
            foreach (CMSCertificateValidationItem item in items)
                list.Add(item.GetCrlOcspRefence());
            return new CompleteRevocationRefs(list);
        }

        public IList<X509Crl> CrlValues
        {
            get
            {
                return this.crlValues;
            }
        }

        public IList<BasicOcspResponse> OcspValues
        {
            get
            {
                return this.ocspValues;
            }
        }

        /// <summary>
        /// Values are appended to the pools without clearing them first, so calling this twice
        /// duplicates every entry.
        /// </summary>
        public void AssignRevocationValues(RevocationValues revocationValues)
        {
            // BouncyCastle 1.9 throws from GetCrlVals/GetOcspVals when that field is absent.
            CertificateList[] crls = HasValues(revocationValues, 0) ? revocationValues.GetCrlVals() : null;
            BasicOcspResponse[] ocsps = HasValues(revocationValues, 1) ? revocationValues.GetOcspVals() : null;

            if (crls != null)
                foreach (CertificateList cert in crls)
                    crlValues.Add(new X509Crl(cert));

            if (ocsps != null)
                foreach (BasicOcspResponse ocsp in ocsps)
                    ocspValues.Add(ocsp);
        }

        /// <summary>
        /// Scans the encoded sequence for a tagged field with the given tag number: 0 holds the CRL
        /// values and 1 holds the OCSP values. Each element is cast to Asn1TaggedObject.
        /// </summary>
        private static bool HasValues(RevocationValues revocationValues, int tagNo)
        {
            foreach (Asn1TaggedObject field in Asn1Sequence.GetInstance(revocationValues.ToAsn1Object()))
                if (field.TagNo == tagNo)
                    return true;
            return false;
        }

        public RevocationValues GetRevocationValues()
        {
            List<CertificateList> crlVals = new List<CertificateList>();
            List<BasicOcspResponse> ocspVals = new List<BasicOcspResponse>();

            foreach (X509Crl crl in crlValues)
                crlVals.Add(crl.CertificateList);
            foreach (BasicOcspResponse ocsp in ocspValues)
                ocspVals.Add(ocsp);

            // An empty pool is passed as null so that the field is left out of the encoding. The
            // third argument is null, so no other revocation values are written.
            return new RevocationValues(crlVals.Count > 0 ? crlVals : null,
                ocspVals.Count > 0 ? ocspVals : null,
                null);
        }

        /// <summary>
        /// The issuer is looked up in the store by the item's certificate. The response is checked
        /// before anything is recorded, so if validation throws, neither the item nor the pool
        /// changes.
        /// </summary>
        internal BasicOcspResponse UpdateOcsp(CMSCertificateValidationItem item,
            IX509CertificateStore store, bool signRequest, DateTime? signingTime)
        {
            X509Certificate issuerCert = X509StoreUtil.GetIssuerCertificate(store,
                item.Certificate);

            // request OCSP response
            BasicOcspResponse ocspResp = OCSPQuery.GetOCSPResponse(item.Certificate,
                issuerCert, signRequest /* sign? */);

            // A missing signing time falls back to the current UTC time for the validity check.
            if (signingTime == null)
                signingTime = DateTime.UtcNow;

            // verify the OCSP response and check validity with current time
            CMSSignature.ValidateCertificateOcsp(item.Certificate, issuerCert, ocspResp,
                signingTime.Value);

            // add OCSP response
            item.UpdateOcspReference(ocspResp);
            ocspValues.Add(ocspResp);

            return ocspResp;
        }

        /// <summary>
        /// The hash algorithm comes from the reference itself. Each pooled response is re-encoded
        /// and hashed, and the first one equal to the stored hash is returned.
        /// </summary>
        internal BasicOcspResponse GetOcspResponse(VerificationContext context,
            X509Certificate certificate, OcspResponsesID responseId)
        {
            // find the response by hash
            IDigestAlgorithm digest = DigestFactory.CreateDigest(responseId.OcspRepHash.HashAlgorithm.ObjectID.Id);

            foreach (BasicOcspResponse response in ocspValues)
            {
                byte[] b1 = digest.ComputeDigest(response.GetEncoded());
                byte[] b2 = responseId.OcspRepHash.GetHashValue();
                if (BufferHelper.CompareArray(b1, b2))
                    return response;
            }
            // No pooled response matched, so the lookup is handed to the context options.
            return context.Options.RequestOcspResponse(this, responseId, certificate);
        }

        /// <summary>
        /// Unlike UpdateOcsp, the issuer is found by the CRL's issuer DN, and signingTime is passed
        /// to IsRevoked even when it is null.
        /// </summary>
        internal X509Crl UpdateCrl(CMSCertificateValidationItem item,
            IX509CertificateStore store, DateTime? signingTime)
        {
            X509Crl crl = X509Crl.Download(item.Certificate);

            // find issuer certificate
            X509Certificate issuerCert = X509StoreUtil.GetCertificate(store, crl.IssuerDN);

            // A CRL whose issuer is not in the store cannot be checked, so it throws before
            // anything is recorded.
            if (issuerCert == null)
            {
                throw new IssuerNotFoundException(LocalizedStrings.IssuerCertificateNotFound);
            }

            // verify if it is issued by the issuerCert
            if (!crl.Verify(issuerCert.PublicKey.GetAlgorithm()))
            {
                throw new InvalidKeyException(LocalizedStrings.InvalidCRLSignature);
            }

            // check is certificate is revoked
            if (!crl.IsRevoked(item.Certificate, signingTime))
            {
                // The item's reference is updated only when the certificate is not revoked. The
                // CRL is added to the pool after all the checks pass.
                item.UpdateCrlReference(crl);
            }
            else
            {
                throw new CertificateRevokedException(LocalizedStrings.CertificateRevoked);
            }

            // add CRL response
            CrlValues.Add(crl);

            return crl;
        }

        /// <summary>
        /// A pooled CRL counts as a match only when its digest matches the reference hash and its
        /// ThisUpdate equals the issued time in the reference. A CRL with the same hash but a
        /// different issued time is skipped.
        /// </summary>
        internal X509Crl GetCrl(VerificationContext context, X509Certificate certificate,
            CrlValidatedID id)
        {
            IDigestAlgorithm digest = DigestFactory.CreateDigest(id.CrlHash.HashAlgorithm.ObjectID.Id);
            foreach (X509Crl crl in crlValues)
            {
                byte[] b1 = digest.ComputeDigest(crl.CertificateList.GetEncoded());
                byte[] b2 = id.CrlHash.GetHashValue();
                if (BufferHelper.CompareArray(b1, b2))
                    if (id.CrlIdentifier.CrlIssuedTime == crl.ThisUpdate)
                        return crl;
            }
            return context.Options.RequestCrl(this, id, certificate);
        }

        #region IEnumerable<CMSCertificateValidationItem> Members

        public IEnumerator<CMSCertificateValidationItem> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Per-certificate entry: who the certificate is, the certificate itself if known, and the CRL
    /// and OCSP references that point into the owning collection's pools.
    /// </summary>
    public class CMSCertificateValidationItem
    {
        private CMSSignerIdentifier identifier;
        private CrlListID crlListId;
        private OcspListID ocspListId;
        private X509Certificate certificate;
        private bool isEndCert = false;

        public CMSCertificateValidationItem()
        {
        }

        public CMSCertificateValidationItem(OtherCertID certId)
        {
            identifier = new CMSSignerIdentifier(certId);
        }

        public CMSSignerIdentifier Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }

        public CrlListID CrlListId
        {
            get
            {
                return crlListId;
            }
            set
            {
                crlListId = value;
            }
        }

        public OcspListID OcspListId
        {
            get
            {
                return ocspListId;
            }
            set
            {
                ocspListId = value;
            }
        }

        public X509Certificate Certificate
        {
            get
            {
                return certificate;
            }
            set
            {
                certificate = value;
            }
        }

        /// <summary>
        /// Set only by EnsureEndCertItem. It excludes the item from the certificate references and
        /// values but not from the revocation references.
        /// </summary>
        internal bool IsEndCert
        {
            get
            {
                return isEndCert;
            }
            set
            {
                isEndCert = value;
            }
        }

        /// <summary>
        /// Builds a single-entry CrlListID that replaces any earlier one. The identifier takes the
        /// CRL's issuer, its ThisUpdate time, and a number parsed as hex from the CRL number
        /// extension's string form after dropping its first five characters.
        /// </summary>
        internal void UpdateCrlReference(X509Crl crl)
        {
            CrlIdentifier crlIdentifier = new CrlIdentifier(
                crl.IssuerDN,
                crl.ThisUpdate,
                Org.BouncyCastle.Math.BigInteger.ValueOf( /* CRL Number */
                    Convert.ToInt32(crl.GetExtensionValue(X509Extensions.CrlNumber).ToString().Substring(5), 16)));

            // The hash is computed over the CRL's full encoding, which is what GetCrl recomputes
            // when it matches. The same OID is written into the AlgorithmIdentifier so that the
            // label and the hash agree.
            byte[] crlData = DigestFactory.CreateDigest("2.16.840.1.101.3.4.2.1").ComputeDigest(crl.GetEncoded());
            CrlValidatedID crlId = new CrlValidatedID(
                new OtherHash(
                    new OtherHashAlgAndValue(
                        new AlgorithmIdentifier(
                            new DerObjectIdentifier("2.16.840.1.101.3.4.2.1"), 
                            Org.BouncyCastle.Asn1.DerNull.Instance),
                        crlData)),
                crlIdentifier);

            crlListId = new CrlListID(new CrlValidatedID[] { crlId });
        }

        internal void UpdateOcspReference(Org.BouncyCastle.Asn1.Ocsp.BasicOcspResponse ocspResponse)
        {
            // The identifier is made from the responder ID and the producedAt time in the response
            // data.
            OcspIdentifier ocspIdentifier = new OcspIdentifier(
                ocspResponse.TbsResponseData.ResponderID,
                ocspResponse.TbsResponseData.ProducedAt.ToDateTime());

            // The hash is taken over the whole encoded response, the same bytes that
            // GetOcspResponse hashes. The result replaces any earlier OcspListID with a single
            // entry.
            byte[] ocspData = DigestFactory.CreateDigest("2.16.840.1.101.3.4.2.1").ComputeDigest(ocspResponse.GetEncoded());
            OtherHash ocspHash = new OtherHash(
                    new OtherHashAlgAndValue(
                        new AlgorithmIdentifier(
                            new DerObjectIdentifier("2.16.840.1.101.3.4.2.1"),
                            Org.BouncyCastle.Asn1.DerNull.Instance),
                        ocspData));
            OcspResponsesID ocspId = new OcspResponsesID(ocspIdentifier, ocspHash);

            ocspListId = new OcspListID(new OcspResponsesID[] { ocspId });
        }

        internal OtherCertID GetCertId()
        {
            // The value returned by Save is cast to OtherCertID through object.
            return (OtherCertID)(object)identifier.Save(false, true);
        }

        internal CrlOcspRef GetCrlOcspRefence()
        {
            // The third field, other revocation references, is always null, and either list may be
            // null if it was never set.
            return new CrlOcspRef(
                crlListId,
                ocspListId,
                null);
        }
    }
}
