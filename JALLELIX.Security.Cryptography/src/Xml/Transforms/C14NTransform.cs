/*
 * Canonicalizes input for the signature transform chain, with or without comments. The flag fixed
 * at construction goes to the inherited Canonicalize for every input kind and also picks the
 * algorithm URI.
 */
using System;
using System.Xml;
using System.IO;

namespace JALLELIX.Security.Cryptography.Xml.Transforms {
    internal class C14NTransform : Transform {
        private bool withComments;

        public C14NTransform(XmlDocument ownerDocument) : this(ownerDocument, false) {
        }

        protected C14NTransform(XmlDocument ownerDocument, bool includeComments) : base(ownerDocument, "http://www.w3.org/TR/2001/REC-xml-c14n-20010315", new Type[] {
            typeof(Stream), typeof(XmlNodeList), typeof(XmlDocument)
        }) {
            // Only the comments variant replaces the URI set by the base constructor, switching it
            // to the #WithComments form.
            withComments = includeComments;
            if (withComments)
                Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments";
        }

        public bool WithComments {
            get {
                return this.withComments;
            }
        }

        protected override object Perform(XmlDocument ownerDoc, Object input, Type inputType) {
            // Tests run stream first, then node list; anything else is cast to XmlDocument and
            // passed on.
            Stream stream = input as Stream;
            if (stream != null) {
                return Canonicalize(stream, this.withComments, false);
            }
            XmlNodeList xmlNodeList = input as XmlNodeList;
            if (xmlNodeList != null) {
                return Canonicalize(xmlNodeList, this.withComments, false);
            }
            XmlDocument xmlDocument = input as XmlDocument;
            return Canonicalize(xmlDocument, this.withComments, false);
        }

    }
}
