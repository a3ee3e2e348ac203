/*
 * Holds the DSA public-key parameters of a key value as seven optional binary child elements, each
 * created on first read of its property. Emptiness depends on these children alone, so an item
 * whose parameters were never read or filled counts as empty. For key use, the whole element is
 * serialized to XML text and handed to a DSA wrapper, and one algorithm object is yielded per
 * enumeration.
 */
using System.Collections.Generic;
using System.Xml;
using DSAAlgorithmWrapper = JALLELIX.Security.Cryptography.Providers.Internal.DSAAlgorithmWrapper;
using System.Security.Cryptography;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for DSAKeyValue.
    /// </summary>
    public class DSAKeyValue : KeyInfoItem
    {
        /// <summary>
        /// Each field stays null until its getter first runs or an internal setter assigns it;
        /// IsEmpty treats null the same as an empty value.
        /// </summary>
        private CryptoBinary p;
        private CryptoBinary q;
        private CryptoBinary g;
        private CryptoBinary y;
        private CryptoBinary j;
        private CryptoBinary seed;
        private CryptoBinary pgen;

        public DSAKeyValue(XmlDocument ownerDocument)
            : base(ownerDocument, NonLocalizedStrings.DSAKeyValue, XmlDSigConstants.XmlDigNamespaceUri)
        {
            // All seven children are registered with the base class as elements, in the same order
            // as the fields above.
            this.RegisterChild("P", XmlNodeType.Element);
            this.RegisterChild("Q", XmlNodeType.Element);
            this.RegisterChild("G", XmlNodeType.Element);
            this.RegisterChild("Y", XmlNodeType.Element);
            this.RegisterChild("J", XmlNodeType.Element);
            this.RegisterChild("Seed", XmlNodeType.Element);
            this.RegisterChild("PgenCounter", XmlNodeType.Element);            
        }

        /// <summary>
        /// Returns false as soon as any one parameter is present and non-empty; a value with only Y
        /// filled is not empty, while one whose getters were read but never filled still is.
        /// </summary>
        public override bool IsEmpty()
        {
            if (this.p != null && !this.p.IsEmpty()) return false;
            if (this.q != null && !this.q.IsEmpty()) return false;
            if (this.g != null && !this.g.IsEmpty()) return false;
            if (this.y != null && !this.y.IsEmpty()) return false;
            if (this.j != null && !this.j.IsEmpty()) return false;
            if (this.seed != null && !this.seed.IsEmpty()) return false;
            if (this.pgen != null && !this.pgen.IsEmpty()) return false;
            return true;
        }

        /// <summary>
        /// Being an iterator, the body runs only on the first MoveNext, so the XML captured
        /// reflects the parameters at that moment rather than when the method was called; exactly
        /// one wrapper is yielded.
        /// </summary>
        public override IEnumerator<ICryptoAlgorithm> GetKeyEnumerator()
        {
            string xml = this.GetXml().OuterXml;
            yield return new DSAAlgorithmWrapper(xml);
        }

        public CryptoBinary P
        {
            get
            {
                // Reading the property is enough to create the child, so a caller can fill it in
                // place; the new element uses this item's owner document and namespace.
                if (this.p == null)
                {
                    this.p = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.P, this.NamespaceUri);
                }
                return this.p;
            }
            // Assigning null clears the parameter, and the next read creates a fresh empty one in
            // its place.
            internal set
            {
                this.p = value;
            }
        }

        public CryptoBinary Q
        {
            get
            {
                if (this.q == null)
                {
                    this.q = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.Q, this.NamespaceUri);
                }
                return this.q;
            }
            internal set
            {
                this.q = value;
            }
        }


        public CryptoBinary G
        {
            get
            {
                if (this.g == null)
                {
                    this.g = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.G, this.NamespaceUri);
                }
                return this.g;
            }
            internal set
            {
                this.g = value;
            }
        }

        public CryptoBinary Y
        {
            get
            {
                if (this.y == null)
                {
                    this.y = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.Y, this.NamespaceUri);
                }
                return this.y;
            }
            internal set
            {
                this.y = value;
            }
        }

        public CryptoBinary J
        {
            get
            {
                if (this.j == null)
                {
                    this.j = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.J, this.NamespaceUri);
                }
                return this.j;
            }
            internal set
            {
                this.j = value;
            }
        }

        public CryptoBinary Seed
        {
            get
            {
                if (this.seed == null)
                {
                    this.seed = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.Seed, this.NamespaceUri);
                }
                return this.seed;
            }
            internal set
            {
                this.seed = value;
            }
        }

        public CryptoBinary PgenCounter
        {
            get
            {
                if (this.pgen == null)
                {
                    this.pgen = new CryptoBinary(this.OwnerDocument, NonLocalizedStrings.PgenCounter, this.NamespaceUri);
                }
                return this.pgen;
            }
            internal set
            {
                this.pgen = value;
            }
        }
    }
}
