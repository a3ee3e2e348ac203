using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Utilities.IO;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;


namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// Represents a cryptographic message syntax signed-data content type.
	/// </summary>
	public class CMSSignedData : IEnumerable<CMSSignature>
	{
		#region Members

		/// <summary>
		/// Holds signatures in the order they are added or loaded; Save writes signer infos and
		/// digest algorithms in this same order.
		/// </summary>
		private List<CMSSignature> signatures = new List<CMSSignature>();
		private SignedData signedData;
		private int version;
		private CMSContent content;
		private string contentType;
		private X509CertificateCollectionStore certificates;
		private IX509Store<X509Crl> crlStore;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSSignedData"/> class.
		/// </summary>
		public CMSSignedData()
		{
			contentType = CmsObjectIdentifiers.Data.Id;
			content = null;
			// A new object starts at version 3 and carries plain data content; Load replaces both
			// with the values read from the encoding.
			version = 3;
			content = new CMSContent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>The version.</value>
		public int Version
		{
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <value>The content.</value>
		public CMSContent Content
		{
			get
			{
				return content;
			}
		}

		/// <summary>
		/// Gets or sets the type of the content.
		/// </summary>
		/// <value>The type of the content.</value>
		public string ContentType
		{
			get
			{
				return contentType;
			}
			set
			{
				contentType = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="JALLELIX.Security.Cryptography.CMS.CMSSignature"/> with the specified index.
		/// </summary>
		public CMSSignature this[int index]
		{
			get
			{
				return signatures[index];
			}
		}

		/// <summary>
		/// Gets the total number of signatures.
		/// </summary>
		/// <value>The signature count.</value>
		public int SignatureCount
		{
			get
			{
				return signatures.Count;
			}
		}

		#endregion

		#region CMSSignedData Methods

		/// <summary>
		/// Clears the signatures.
		/// </summary>
		public void ClearSignatures()
		{
			signatures.Clear();
		}

		/// <summary>
		/// Adds the signature.
		/// </summary>
		public CMSSignature AddSignature()
		{
			// Each new signature takes the content type current at the time of the call, so set
			// ContentType before adding signatures.
			CMSSignature ret = new CMSSignature(contentType, this);
			signatures.Add(ret);
			return ret;
		}

		#endregion

		#region IEnumerable<CMSSignature> Members

		/// <summary>
		/// Returns an enumerator that iterates in the signer infos of this signed data object.
		/// </summary>
		/// <returns>Returns an enumerator that iterates in the signer infos of this signed data object.</returns>
		public IEnumerator<CMSSignature> GetEnumerator()
		{
			return signatures.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return signatures.GetEnumerator();
		}

		#endregion

		#region Store

		/// <summary>
		/// Gets the x509 certificates that are included in this signature.
		/// </summary>
		public X509CertificateCollectionStore Certificates
		{
			get
			{
				// Built once and cached: from the loaded signed data if there is one, otherwise
				// empty. A later Load does not reset this cache.
				if (certificates == null)
				{
					if (signedData != null)
						certificates = X509CertificateCollectionStore.FromSequence(signedData.Certificates);
					else
						certificates = new X509CertificateCollectionStore();
				}

				return certificates;
			}
		}

		/// <summary>
		/// Gets the CRLs that are included in this signature.
		/// </summary>
		public IX509Store<X509Crl> Crls
		{
			get { return crlStore; }
			internal set { crlStore = value; }
		}

		/// <summary>
		/// Extracts all certificate objects from this instance and its nested objects.
		/// </summary>
		public X509CertificateCollectionStore ExtractAllCertificates()
		{
			// Collects certificates from the top level, every signer's validation data, nested
			// countersigners and timestamp tokens, without duplicates. Each one is cloned into the
			// result store.
			X509CertificateCollectionStore ret = new X509CertificateCollectionStore();

			foreach (X509Certificate c in Certificates)
				if (!IsCertificateExistsInStore(ret, c))
					ret.Add(c.Clone(ret));

			foreach (CMSSignature signature in this)
				ExtractAllSignatureCertificates(signature, ret);

			return ret;
		}

		/// <summary>
		/// Recurses through countersignatures, and through ExtractAllCertificates for each
		/// timestamp's own signed data, so any depth of nesting is covered.
		/// </summary>
		private void ExtractAllSignatureCertificates(CMSSignature signature, X509CertificateCollectionStore certificates)
		{
			// validation paths
			foreach (CMSCertificateValidationItem item in signature.CertificateValidationData)
			{
				if (item.Certificate != null)
					if (!IsCertificateExistsInStore(certificates, item.Certificate))
						certificates.Add(item.Certificate.Clone(certificates));
			}

			// countersigners
			foreach (CMSSignature cs in signature)
				ExtractAllSignatureCertificates(cs, certificates);

			// timestamps
			foreach (CMSTimestamp ts in signature.Timestamps)
			{
				X509CertificateCollectionStore store = ts.SignedData.ExtractAllCertificates();

				foreach (X509Certificate c in store)
					if (!IsCertificateExistsInStore(certificates, c))
						certificates.Add(c.Clone(certificates));
			}
		}

		/// <summary>
		/// Narrows by serial number first, then compares digests, because two issuers can give the
		/// same serial number to different certificates.
		/// </summary>
		private bool IsCertificateExistsInStore(IX509CertificateStore store, X509Certificate certificate)
		{
			bool ret = false;

			X509CertStoreSelector selector = new X509CertStoreSelector();
			selector.SerialNumber = certificate.SerialNumber;

			foreach (X509Certificate c in store.GetMatches(selector))
				if (BufferHelper.CompareArray(c.GetDigest(), certificate.GetDigest()))
				{
					ret = true;
					break;
				}

			return ret;
		}

		#region Data

		/// <summary>
		/// Sets the data source. This must be set prior to signing this object. The data source is only required when a sign operation is performed
		/// to generate the encapsulated content value as part of the digital signature. Otherwise, this will be ignored.
		/// </summary>
		/// <param name="source">Tge stream that contains data.</param>
		public void SetDataSource(IStreamSource source)
		{
			content.Source = source;
		}

		/// <summary>
		/// Returns null when there is no data or the content is detached, so Save then writes
		/// encapsulated content info with no content.
		/// </summary>
		private Asn1OctetString GetContent()
		{
			if (Content.HasData && !Content.Detached)
			{
				// The whole content is buffered in memory before it is wrapped as an octet string,
				// so memory grows with the size of the data source.
				MemoryStream stms = new MemoryStream();

				using (Stream dataStream = Content.Source.CreateNewStream())
				{
					Streams.PipeAll(dataStream, stms);
				}

				return new BerOctetString(stms.ToArray());
			}

			return null;
		}
		#endregion
		#endregion

		#region Load

		/// <summary>
		/// Reads all the information from a SignedData object.
		/// </summary>
		/// <param name="contentInfo">A signedData object that contains signature information.</param>
		public void Load(ContentInfo contentInfo)
		{
			if (contentInfo == null)
				throw new ArgumentNullException("contentInfo");

			// Loading overwrites content type, version and content, but signatures already in the
			// list stay and the loaded signers are added after them.
			signedData = SignedData.GetInstance(contentInfo.Content);
			contentType = signedData.EncapContentInfo.ContentType.Id;
			version = signedData.Version.Value.IntValue;

			content = new CMSContent();

			if (signedData.EncapContentInfo.Content != null)
			{
				// Attached content is read back from the encapsulated content info itself, so it
				// can be saved again without a separate data source.
				content.Source = new ContentInfoSource(signedData.EncapContentInfo);
				content.Detached = false;
			}
			else
				content.Detached = true;

			// create the revocation values object and save it to the contained signers.
			RevocationValues revocationValues = null;

			// The CRLs are parsed once here and the same revocation values object is passed to
			// every signer.
			if (signedData.CRLs != null)
			{
				// build the CRL store
				crlStore = X509CollectionStore<X509Crl>.BuildCRLFromSequence(signedData.CRLs);

				// build the original CRL list.
				List<CertificateList> crls = new List<CertificateList>();

				foreach (X509Crl crl in crlStore.GetMatches(null))
					crls.Add(crl.CertificateList);

				// create the revocation values instance.
				revocationValues = new RevocationValues(crls, null, null);
			}

			// load the signers
			foreach (object si in signedData.SignerInfos)
			{
				SignerInfo signerInfo = SignerInfo.GetInstance(si);
				// AddSignature has to run before Load so the signature is built with the content
				// type just read.
				CMSSignature signature = AddSignature();
				signature.Load(signerInfo);

				// save the revocation values since we don't want to build them again.
				if (revocationValues != null)
					signature.CertificateValidationData.AssignRevocationValues(revocationValues);
			}
		}

		/// <summary>
		/// Loads from the specified input stream.
		/// </summary>
		/// <param name="stream">The input stream.</param>
		public void Load(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			ContentInfo contentInfo = ContentInfo.GetInstance(Asn1Object.FromStream(stream));
			Load(contentInfo);
		}

		#endregion

		#region Save

		/// <summary>
		/// Returns a <see cref="Org.BouncyCastle.Asn1.Cms.ContentInfo"/> encapsulating the current state represented by this object.
		/// </summary>
		public ContentInfo Save()
		{
			// One digest algorithm is added per signature, so two signers using the same algorithm
			// put it in the set twice.
			Asn1EncodableVector digestAlgorithms = new Asn1EncodableVector();
			Asn1EncodableVector vSignerInfos = new Asn1EncodableVector();

			foreach (CMSSignature signature in signatures)
			{
				digestAlgorithms.Add(signature.DigestAlgorithm);

				SignerInfo signerInfo = signature.Save();
				vSignerInfos.Add(signerInfo);
			}

			// certificates
			Asn1EncodableVector certificates = new Asn1EncodableVector();

			// A certificate is added only if the vector does not already hold an equal structure,
			// so duplicates in the store are written once.
			foreach (X509Certificate c in Certificates.GetMatches(null))
			{
				Asn1Encodable certStr = c.GetStructure();

				if (!certificates.Cast<Asn1Encodable>().Contains(certStr))
					certificates.Add(certStr);
			}

			// crls
			Asn1EncodableVector crls = new Asn1EncodableVector();

			if (crlStore != null)
				foreach (X509Crl crl in crlStore.GetMatches(null))
					crls.Add(Asn1Object.FromByteArray(crl.GetEncoded()));

			// encapcontent info
			ContentInfo eci = new ContentInfo(new DerObjectIdentifier(contentType), GetContent());

			// create signed data
			SignedData signedData = new SignedData(
				new DerSet(digestAlgorithms),
				eci,
				new BerSet(certificates),
				(crls.Count > 0) ? new BerSet(crls) : null,
				new DerSet(vSignerInfos));

			// return the ContentInfo object transformed to Asn1Object form.
			return new ContentInfo(CmsObjectIdentifiers.SignedData, signedData);
		}

		/// <summary>
		/// Saves the specified target.
		/// </summary>
		/// <param name="target">The target.</param>
		public void Save(Stream target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			// Disposing the DER stream when it closes may also close the target stream.
			using (DerOutputStream dos = new DerOutputStream(target))
			{
				dos.WriteObject(Save());
			}
		}

		#endregion
	}
}
