/*
 * Two orderings of XML nodes used to sort them for canonicalization, one for attributes and one
 * for namespace declarations. Both treat the same reference as equal and put null first.
 */
using System;
using System.Collections;
using System.Xml;

namespace JALLELIX.Security.Cryptography.Xml {
	internal class XmlDsigC14NTransformAttributesComparer : IComparer {
		public int Compare (object x, object y) {
			XmlNode node1 = x as XmlNode;
			XmlNode node2 = y as XmlNode;
			if (node1 == node2) return 0;
			if (node1 == null) return -1;
			if (node2 == null) return 1;

			string node1namespace = node1.Prefix;
			string node2namespace = node2.Prefix;

			// With equal prefixes local names decide; otherwise an unprefixed attribute sorts
			// first, and other prefixes compare by namespace URI then local name, so a:z in urn:a
			// precedes b:a in urn:b.
			if (node1namespace == node2namespace) {
				return String.Compare (node1.LocalName, node2.LocalName, StringComparison.Ordinal);
			} else {
				// attributes in default name space are first
				if (node1namespace == String.Empty)
					return -1;
				if (node2namespace == String.Empty)
					return 1;

				int index = String.Compare (node1.NamespaceURI, node2.NamespaceURI, StringComparison.Ordinal);
				if (index == 0)
					index = String.Compare (node1.LocalName, node2.LocalName, StringComparison.Ordinal);
				return index;
			}
		}
	}

	internal class XmlDsigC14NTransformNamespacesComparer : IComparer {
		public int Compare (object x, object y) {
			XmlNode node1 = x as XmlNode;
			XmlNode node2 = y as XmlNode;
			if (node1 == node2) return 0;
			if (node1 == null) return -1;
			if (node2 == null) return 1;

			string node1Prefix = node1.Prefix;
			string node2Prefix = node2.Prefix;

			// default namespace is before everything else
			if (node1Prefix == String.Empty) return -1;
			if (node2Prefix == String.Empty) return 1;

			// Prefixed nodes order by local name, which for a declaration xmlns:p is p, so xmlns:a
			// precedes xmlns:b.
			return String.Compare(node1.LocalName, node2.LocalName, StringComparison.Ordinal);
		}
	}
}
