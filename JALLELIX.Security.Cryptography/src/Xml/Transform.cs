/*
 * Base class for ds:Transform elements: Create turns an Algorithm URI into the matching subclass,
 * and Process feeds data through that subclass's Perform. Each subclass declares the input types
 * it accepts, and input of another type is turned into an XmlDocument first, with a node list
 * going through inclusive canonicalization. The protected Canonicalize helpers wrap the .NET C14N
 * and exclusive C14N transforms and return their output as a stream.
 */
using System;
using System.IO;
using System.Xml;
using JALLELIX.Security.Cryptography.Xml.Transforms;
using XmlDsigC14NTransform = System.Security.Cryptography.Xml.XmlDsigC14NTransform;
using XmlDsigExcC14NTransform = System.Security.Cryptography.Xml.XmlDsigExcC14NTransform;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// A ds:Transform element. Each transform names the input types it takes; Process converts
    /// other input to a document first.
    /// </summary>
    public abstract class Transform : XmlBoundClass
    {
        private string algorithm;
        private Type[] inputTypes;

        protected Transform(XmlDocument ownerDocument, string algorithm, Type[] inputTypes)
            : base(ownerDocument, NonLocalizedStrings.Transform, XmlDSigConstants.XmlDigNamespaceUri)
        {
            // The attribute is registered as required, so Algorithm is written even when its text
            // is empty.
            RegisterChild("Algorithm", XmlNodeType.Attribute, true);
            this.algorithm = algorithm;
            this.inputTypes = inputTypes;
        }

        public override bool IsEmpty()
        {
            return string.IsNullOrEmpty(algorithm);
        }

        public string Algorithm
        {
            get { return algorithm; }
            protected set { algorithm = value; }
        }

        public static Transform Create(XmlDocument ownerDocument, string algorithm)
        {
            // The URI must match exactly. An unknown one throws, which also aborts loading a
            // ds:Transforms element that names it.
            switch (algorithm)
            {
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315":
                    return new C14NTransform(ownerDocument);
                case "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments":
                    return new C14NWithCommentsTransform(ownerDocument);
                case "http://www.w3.org/2000/09/xmldsig#base64":
                    return new Base64Transform(ownerDocument);
                case "http://www.w3.org/TR/1999/REC-xpath-19991116":
                    return new XPathTransform(ownerDocument);
                case XmlDSigConstants.EnvelopedSignature:
                    return new EnvelopedSignatureTransform(ownerDocument);
                default:
                    throw new CryptographyException("Unknown transform: " + algorithm);
            }
        }

        /// <summary>
        /// Runs the transform; a stream or node list that the transform does not take is first
        /// read into a document.
        /// </summary>
        internal object Process(object input)
        {
            // Declared types are tried in order, and the first one the input is an instance of is
            // passed as inputType. For example, a Stream given to a transform that takes only
            // XmlDocument falls through to the conversion below.
            foreach (Type type in inputTypes)
            {
                if (type.IsInstanceOfType(input))
                {
                    return Perform(OwnerDocument, input, type);
                }
            }
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            // Input that is neither a Stream nor an XmlNodeList fails the cast below with an
            // InvalidCastException.
            Stream stream = input as Stream;
            if (stream == null)
            {
                // The node list is serialized by inclusive C14N without comments so that it can be
                // reparsed as a document.
                stream = Canonicalize((XmlNodeList)input, false, false);
            }
            document.Load(stream);
            return Perform(OwnerDocument, document, typeof(XmlDocument));
        }

        protected abstract object Perform(XmlDocument ownerDoc, object input, Type inputType);

        protected static Stream Canonicalize(Stream input, bool withComments, bool exclusive)
        {
            return Canonicalize((object)input, withComments, exclusive);
        }

        protected static Stream Canonicalize(XmlNodeList input, bool withComments, bool exclusive)
        {
            return Canonicalize((object)input, withComments, exclusive);
        }

        protected static Stream Canonicalize(XmlDocument input, bool withComments, bool exclusive)
        {
            return Canonicalize((object)input, withComments, exclusive);
        }

        /// <summary>
        /// This overload is private, so only the three typed overloads reach it, which limits input
        /// to a stream, a node list or a document. The output is requested as a Stream.
        /// </summary>
        private static Stream Canonicalize(object input, bool withComments, bool exclusive)
        {
            System.Security.Cryptography.Xml.Transform transform;
            if (exclusive)
            {
                transform = new XmlDsigExcC14NTransform(withComments);
            }
            else
            {
                transform = new XmlDsigC14NTransform(withComments);
            }
            transform.LoadInput(input);
            return (Stream)transform.GetOutput(typeof(Stream));
        }
    }
}
