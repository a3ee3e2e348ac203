/*
 * Comment-keeping canonicalization: passes true, so the #WithComments algorithm URI is used.
 */
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml.Transforms {
    internal class C14NWithCommentsTransform : C14NTransform {
        public C14NWithCommentsTransform(XmlDocument ownerDocument) : base(ownerDocument, true) {
        }
    }
}
