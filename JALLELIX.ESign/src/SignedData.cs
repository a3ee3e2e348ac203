namespace JALLELIX.ESign
{
    using JALLELIX.Security.Cryptography;
    using JALLELIX.Security.Cryptography.CMS;
    using JALLELIX.Xml;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.Cms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Represents a signed file: its content, the certificates its signatures are checked against
    /// and its verified <see cref="Signature"/> elements.
    /// </summary>
    [Serializable]
    public sealed class SignedData : ItemBase, IEnumerable<Signature>
    {
        /* Node name */
        private const string NODE_SIGNEDDATA = "SignedData";

        private List<Signature> signatures;
        private CertificateStore store;
        private byte[] content;

        /// <summary>
        /// Occurs when the loaded signature has no content of its own, so that the handler can give
        /// the signed data through <see cref="ContentLoadEventArgs.Data"/>.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<ContentLoadEventArgs> ContentLoad;

        /// <summary>
        /// Creates an empty instance with an empty certificate store.
        /// </summary>
        public SignedData()
            : base(NODE_SIGNEDDATA)
        {
            this.signatures = new List<Signature>();
            this.store = new CertificateStore();
        }

        /// <summary>
        /// Loads a DER encoded CMS signed data and verifies each of its signatures.
        /// </summary>
        /// <remarks>
        /// The certificates carried by the signature are added to <see cref="Store"/> after the ones
        /// already there, so a trusted certificate with the same subject is kept. Detached content
        /// is asked for through <see cref="ContentLoad"/>; when nobody gives it, the signatures
        /// report <see cref="StatusType.DataSourceNotSet"/>. Only the unsigned attributes named in
        /// extractAttrOids are kept in each signature's <see cref="Signature.Attributes"/>.
        /// </remarks>
        /// <param name="encodedCms">The encoded CMS.</param>
        /// <param name="extractAttrOids">The OIDs of the unsigned attributes to keep.</param>
        /// <exception cref="CMSException">The data is not a CMS signed data.</exception>
        public void LoadCms(byte[] encodedCms, params string[] extractAttrOids)
        {
            if (encodedCms == null)
            {
                throw new ArgumentNullException("encodedCms");
            }

            CMSSignedData cms = new CMSSignedData();

            try
            {
                cms.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(encodedCms)));
            }
            catch (Exception ex)
            {
                throw new CMSException("The data is not a CMS signed data.", ex);
            }

            this.signatures.Clear();
            this.content = null;
            this.store.AddRange(cms.Certificates);

            if (!cms.Content.HasData)
            {
                ContentLoadEventArgs args = new ContentLoadEventArgs();
                this.OnContentLoad(args);

                if (args.Data != null)
                {
                    cms.SetDataSource(new BufferSource(args.Data));
                }
            }

            if (cms.Content.HasData)
            {
                using (Stream source = cms.Content.Source.CreateNewStream())
                using (MemoryStream buffer = new MemoryStream())
                {
                    source.CopyTo(buffer);
                    this.content = buffer.ToArray();
                }
            }

            foreach (CMSSignature signature in cms)
            {
                this.signatures.Add(new Signature(this, SignatureType.None, signature, extractAttrOids));
            }
        }

        /// <summary>
        /// Raises the <see cref="ContentLoad"/> event.
        /// </summary>
        private void OnContentLoad(ContentLoadEventArgs args)
        {
            EventHandler<ContentLoadEventArgs> handler = this.ContentLoad;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        #region Properties

        /// <summary>
        /// Gets the certificates the signatures are looked up and verified with.
        /// </summary>
        public CertificateStore Store
        {
            get { return this.store; }
        }

        /// <summary>
        /// Gets the signed content, or null when it is neither in the signature nor given.
        /// </summary>
        public byte[] Content
        {
            get { return this.content; }
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// Writes each signature as a child element.
        /// </summary>
        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            foreach (Signature signature in this.signatures)
            {
                ((IXmlSerializable)signature).XmlCompile(writer, options);
            }
        }

        /// <summary>
        /// Reads the signature child elements, replacing the signatures held.
        /// </summary>
        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            this.signatures.Clear();

            foreach (XPathNavigator subNavigator in xmlNavigator.SelectChildren("Signature", this.TargetNamespace))
            {
                Signature signature = new Signature(this);
                ((IXmlSerializable)signature).XmlParse(subNavigator);
                this.signatures.Add(signature);
            }
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Returns an enumerator over the signatures, not their counter-signatures.
        /// </summary>
        public IEnumerator<Signature> GetEnumerator()
        {
            return this.signatures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.signatures.GetEnumerator();
        }

        #endregion
    }
}
