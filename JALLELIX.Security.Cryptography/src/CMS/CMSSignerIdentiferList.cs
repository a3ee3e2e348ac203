/*
 * Keeps the certificate identifiers for one signature and writes them back as a
 * signing-certificate attribute. The identifiers come either from a parsed SigningCertificate,
 * SigningCertificateV2 or OtherSigningCertificate, or from certificates passed to AddSigner on an
 * empty list. Save picks the version from the digest algorithms in the list, so identifiers from
 * any source come out as SigningCertificate or SigningCertificateV2. It never writes the Other
 * form, because it passes false for otherType.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Esf;
using JALLELIX.Security.Cryptography.X509;

using ESSCertIDv2 = Org.BouncyCastle.Asn1.Ess.EssCertIDv2;
using OtherCertID = Org.BouncyCastle.Asn1.Esf.OtherCertID;
using OtherSigningCertificate = Org.BouncyCastle.Asn1.Esf.OtherSigningCertificate;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// Represents a list of signer identifers for a timestamped signature.
	/// </summary>
	public class CMSSignerIdentiferList
	{
		private List<CMSSignerIdentifier> identifiers = new List<CMSSignerIdentifier>();
		/// <summary>
		/// The owning signature; only AddSigner reads it, to take the digest algorithm for new
		/// identifiers.
		/// </summary>
		private CMSSignature signature;

		internal CMSSignerIdentiferList(CMSSignature signature, SigningCertificate signingCertificate)
		{
			this.signature = signature;

			foreach (EssCertID certId in signingCertificate.GetCerts())
			{
                CMSSignerIdentifier id = new CMSSignerIdentifier(certId);
				identifiers.Add(id);
			}
		}

        internal CMSSignerIdentiferList(CMSSignature signature, SigningCertificateV2 signingCertificate)
        {
            this.signature = signature;

            foreach (ESSCertIDv2 certId in signingCertificate.GetCerts())
            {
                CMSSignerIdentifier id = new CMSSignerIdentifier(certId);
                identifiers.Add(id);
            }
        }

		internal CMSSignerIdentiferList(CMSSignature signature, OtherSigningCertificate signingCertificate)
		{
			this.signature = signature;

			foreach (OtherCertID certId in signingCertificate.GetCerts())
			{
                CMSSignerIdentifier id = new CMSSignerIdentifier(certId);
				identifiers.Add(id);
			}
		}

        /// <summary>
        /// Starts an empty list, to be filled through AddSigner before Save.
        /// </summary>
        internal CMSSignerIdentiferList(CMSSignature signature)
        {
            this.signature = signature;
        }

		/// <summary>
		/// Adds the signer.
		/// </summary>
		/// <param name="certificate">The certificate.</param>
		public CMSSignerIdentifier AddSigner(X509Certificate certificate)
		{
			if (certificate == null)
				throw new ArgumentNullException("certificate");

            CMSSignerIdentifier identifier = new CMSSignerIdentifier();

			// The certificate digest uses the owning signature's digest algorithm, so a SHA-256
			// signature yields a SHA-256 identifier, and IsV2Type then makes Save write the V2
			// form.
			identifier.Digest = new CMSDigest(signature.DigestAlgorithm.ObjectID.Id, certificate.GetDigest(signature.DigestAlgorithm.ObjectID.Id));
			// The issuer is stored as a GeneralNames holding one directory name, the certificate's
			// issuer DN.
			identifier.Issuer = new GeneralNames(new GeneralName(certificate.IssuerDN));
			identifier.SerialNumber = certificate.SerialNumber;

            identifiers.Add(identifier);

            return identifier;
		}

		/// <summary>
		/// Clears the list of signer certificate id's.
		/// </summary>
		public void Clear()
		{
			identifiers.Clear();
		}

		/// <summary>
		/// Gets the number of items in this list.
		/// </summary>
		/// <value>The number of items in this list.</value>
		public int Count
		{
			get
			{
				return identifiers.Count;
			}
		}

		/// <summary>
		/// Gets the <see cref="JALLELIX.Security.Cryptography.CMS.CMSSignerIdentifier"/> with the specified index.
		/// </summary>
		public CMSSignerIdentifier this[int index]
		{
			get
			{
				return identifiers[index];
			}
		}

		/// <summary>
		/// Returns true as soon as one identifier's digest algorithm is not the OID that
		/// CMSSignerIdentifier names Sha1Oid. An empty list, or one that holds only SHA-1 digests,
		/// gives false.
		/// </summary>
		internal bool IsV2Type()
		{
			foreach (CMSSignerIdentifier idt in identifiers)
				if (idt.Digest.DigestAlgorithm != "1.3.14.3.2.26")
				{
					return true;
				}

			return false;
		}

		internal Asn1Encodable Save()
		{
			// The version is chosen once for the whole list, so a mix of SHA-1 and SHA-256
			// identifiers is written entirely as ESSCertIDv2 entries.
			bool v2 = IsV2Type();

			Asn1EncodableVector v = new Asn1EncodableVector();

			foreach (CMSSignerIdentifier idt in identifiers)
                v.Add(idt.Save(v2, false));

			// The inner sequence holds the certificate IDs and the outer one is the attribute
			// structure, which GetInstance parses into the typed object.
			if (v2)
                return SigningCertificateV2.GetInstance(new DerSequence(new DerSequence(v)));

            return Org.BouncyCastle.Asn1.Ess.SigningCertificate.GetInstance(new DerSequence(new DerSequence(v)));
		}
	}
}
