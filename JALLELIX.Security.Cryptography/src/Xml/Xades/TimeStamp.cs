/*
 * Models a XAdES time-stamp element whose local name the caller chooses, so one class serves every
 * time-stamp kind. The constructor registers with the base class an Id attribute, Include and
 * ReferenceInfo lists, a CanonicalizationMethod and the EncapsulatedTimeStamp. The properties
 * create these children lazily.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Xades {
    public class TimeStamp : XmlBoundClass {
        private string id;
        private EncapsulatedPKIData encapsulatedTimeStamp;

        private CanonicalizationMethod canonicalizationMethod;
        private List<Include> includes;
        private List<ReferenceInfo> references;

        public TimeStamp(XmlDocument ownerDocument, string localName)
            : base(ownerDocument, localName, "http://uri.etsi.org/01903/v1.3.2#") {
            RegisterChild("Id", XmlNodeType.Attribute);
            // Passing the properties forces the lists into existence, so the registered lists are
            // the same instances callers later add to.
            RegisterList("Include", Includes);
            RegisterList("ReferenceInfo", References);
            RegisterChild("CanonicalizationMethod", XmlNodeType.Element);
            RegisterChild("EncapsulatedTimeStamp", XmlNodeType.Element);
        }

        /// <summary>
        /// Reading EncapsulatedTimeStamp here creates it if it is missing; Id and
        /// CanonicalizationMethod never make a time stamp non-empty.
        /// </summary>
        public override bool IsEmpty() {
            if (Includes.Count > 0)
                return false;
            if (References.Count > 0)
                return false;
            if (!EncapsulatedTimeStamp.IsEmpty())
                return false;
            return true;
        }

        public string Id {
            get { return this.id; }
            set { this.id = value; }
        }

        public EncapsulatedPKIData EncapsulatedTimeStamp {
            get {
                if (this.encapsulatedTimeStamp == null) {
                    this.encapsulatedTimeStamp = new EncapsulatedPKIData(this.OwnerDocument, "EncapsulatedTimeStamp");
                }
                return this.encapsulatedTimeStamp;
            }
            internal set { encapsulatedTimeStamp = value; }
        }

        public CanonicalizationMethod CanonicalizationMethod {
            get {
                if (canonicalizationMethod == null) {
                    // Defaults to canonical XML 1.0 without comments when none was loaded or set.
                    canonicalizationMethod = CanonicalizationMethod.Create(OwnerDocument, "http://www.w3.org/TR/2001/REC-xml-c14n-20010315");
                }
                return canonicalizationMethod;
            }
            internal set { canonicalizationMethod = value; }
        }

        public IList<Include> Includes {
            get {
                if (includes == null) {
                    includes = new List<Include>();
                }
                return includes;
            }
        }

        public IList<ReferenceInfo> References {
            get {
                if (references == null) {
                    references = new List<ReferenceInfo>();
                }
                return references;
            }
        }
    }
}
