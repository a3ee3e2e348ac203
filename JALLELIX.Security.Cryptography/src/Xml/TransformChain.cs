/*
 * Holds the ordered transforms of a reference and runs them, with each transform's output becoming
 * the next one's input. If the final result is not already a stream, it is canonicalized by the
 * given canonicalization method. ApplyTransform does the same for a single transform.
 */
using System.IO;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// The ds:Transforms element of a reference: transforms run in order, and output that is not
    /// yet octets is canonicalized by the signature's canonicalization method.
    /// </summary>
    public class TransformChain : XmlBoundList<Transform>
    {
        public TransformChain(XmlDocument ownerDocument)
            : base(ownerDocument, NonLocalizedStrings.Transforms, XmlDSigConstants.XmlDigNamespaceUri, NonLocalizedStrings.Transform)
        {
        }

        public void Add(string algorithm)
        {
            // Throws for an algorithm URI that Transform.Create does not know.
            Items.Add(Transform.Create(OwnerDocument, algorithm));
        }

        public void Add(Transform transform)
        {
            Items.Add(transform);
        }

        protected override XmlBoundClass CreateChild(XmlElement element)
        {
            if (element.LocalName == ChildLocalName)
            {
                // Picks the Transform subclass from the element's Algorithm attribute. An unknown
                // or missing URI reaches Create's default and throws, so loading fails.
                return Transform.Create(OwnerDocument, element.GetAttribute(NonLocalizedStrings.Algorithm));
            }
            return base.CreateChild(element);
        }

        internal Stream ExecuteTransforms(XmlDocument document, CanonicalizationMethod canonicalizationMethod, XmlResolver resolver)
        {
            // With no transforms, the document itself is what gets canonicalized.
            object data = document;
            foreach (Transform transform in Items)
            {
                data = transform.Process(data);
            }
            return ToStream(data, canonicalizationMethod);
        }

        internal static Stream ApplyTransform(XmlDocument document, CanonicalizationMethod canonicalizationMethod, Transform transform)
        {
            return ToStream(transform.Process(document), canonicalizationMethod);
        }

        private static Stream ToStream(object data, CanonicalizationMethod canonicalizationMethod)
        {
            Stream stream = data as Stream;
            if (stream != null)
            {
                // A stream result is returned as it is, without canonicalization.
                return stream;
            }
            return canonicalizationMethod.Canonicalize(data);
        }
    }
}
