/*
 * Provides an XmlNodeList backed by an in-memory list, so a hand-built node set can be passed
 * where the XML API expects a node list. Nodes are added directly or through an XPath navigator
 * positioned on a DOM node, and null input is rejected in each case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Security.Cryptography.Xml
{
    /// <summary>
    /// Summary description for NodeList.
    /// </summary>
    internal class NodeList : XmlNodeList
    {
        List<XmlNode> nodes = new List<XmlNode>();

        public NodeList()
        {
        }

        public NodeList(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.nodes.Add(node);
        }

        public override int Count
        {
            get { return this.nodes.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return this.nodes.GetEnumerator();
        }

        public override XmlNode Item(int index)
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the backing
            // list.
            return this.nodes[index];
        }

        public void Add(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            this.nodes.Add(node);
        }

        public void Add(XPathNavigator navigator)
        {
            if (navigator == null)
            {
                throw new ArgumentNullException("navigator");
            }
            // Navigators that are not over an XmlNode give no node here and are refused with an
            // ArgumentException.
            XmlNode node = navigator.UnderlyingObject as XmlNode;
            if (node == null)
            {
                throw new ArgumentException("Specified navigator does not contains xml node.");
            }
            this.nodes.Add(node);
        }
    }
}
