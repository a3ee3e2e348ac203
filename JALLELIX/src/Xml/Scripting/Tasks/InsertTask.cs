/*
 * Inserts content into XML data when run. The Text body is resolved through the scope, and the
 * result is added as children of every node matched by Into and as preceding siblings of every
 * node matched by Before. When both targets are set, both insertions happen. XmlParse fills the
 * fields from an Insert element, keeping the body as inner XML, and XmlCompile writes the same
 * shape back.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class InsertTask : ITask {
    string into;
    string before;
    string text;

    public InsertTask() {
      // Starting with an empty string keeps Text non-null for a task set up through its properties
      // rather than parsed.
      this.text = string.Empty;
    }

    [XPathSpec(true)]
    public string Into {
      get {
        return this.into;
      }
      set {
        this.into = value;
      }
    }

    [XPathSpec(true)]
    public string Before {
      get {
        return this.before;
      }
      set {
        this.before = value;
      }
    }

    public string Text {
      get {
        return this.text;
      }
      set {
        this.text = value;
      }
    }

    public object Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      // A null result makes the task do nothing. Otherwise the value is checked as a node
      // iterator, a single navigator, or a string, in that order.
      object obj = scope.FinalValue(this.text, true);
      if(obj != null) {
        XPathNodeIterator nodes = obj as XPathNodeIterator;
        XPathNavigator node = obj as XPathNavigator;
        string text = obj as string;

        string into = scope.ExpandValue(this.into);
        if(!string.IsNullOrEmpty(this.into)) {
          foreach(XPathNavigator intoNode in
                  scope.DataNode.Select(into, scope.NamespaceManager)) {
            // An iterator's nodes are appended one by one, in their order. Any other value type
            // raises NotAnXmlObject, but only once a target node has matched.
            if(nodes != null) {
              foreach(XPathNavigator nodeValue in nodes) {
                intoNode.AppendChild(nodeValue);
              }
            }
            else {
              if(node != null) {
                intoNode.AppendChild(node);
              }
              else if(text != null) {
                intoNode.AppendChild(text);
              }
              else {
                throw new ScriptingException(Strings.NotAnXmlObject);
              }
            }
          }
        }

        // Handles the same three cases as above, but each value is placed before the matched node
        // as a sibling instead of inside it.
        if(!string.IsNullOrEmpty(this.before)) {
          foreach(XPathNavigator beforeNode in
                  scope.DataNode.Select(this.before, scope.NamespaceManager)) {
            if(nodes != null) {
              foreach(XPathNavigator nodeValue in nodes) {
                beforeNode.InsertBefore(nodeValue);
              }
            }
            else {
              if(node != null) {
                beforeNode.InsertBefore(node);
              }
              else if(text != null) {
                beforeNode.InsertBefore(text);
              }
              else {
                throw new ScriptingException(Strings.NotAnXmlObject);
              }
            }
          }
        }
      }

      return null;
    }

    public string XmlNodeName {
      get {
        return "Insert";
      }
    }

    public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
      if(writer == null) {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("Insert");

      if(!string.IsNullOrEmpty(this.into)) {
        writer.WriteAttributeString("Into", this.into);
      }

      if(!string.IsNullOrEmpty(this.before)) {
        writer.WriteAttributeString("Before", this.before);
      }

      // Text holds inner XML taken by XmlParse, so it is written raw to keep its markup instead of
      // escaping it.
      writer.WriteRaw(this.text);

      writer.WriteEndElement();
    }

    public void XmlParse(XPathNavigator xmlNavigator) {
      if(xmlNavigator == null) {
        throw new ArgumentNullException("xmlNavigator");
      }

      string into = xmlNavigator.GetAttribute("Into", string.Empty);
      string before = xmlNavigator.GetAttribute("Before", string.Empty);

      // At least one of the two targets is required. An empty attribute is stored as null, so the
      // non-empty checks in Execute and XmlCompile skip it.
      if(string.IsNullOrEmpty(into) && string.IsNullOrEmpty(before)) {
        throw new ArgumentException(Strings.IntoOrBeforeAttributeNotSpecified);
      }

      if(!string.IsNullOrEmpty(into)) {
        this.into = into;
      }
      else {
        this.into = null;
      }

      if(!string.IsNullOrEmpty(before)) {
        this.before = before;
      }
      else {
        this.before = null;
      }

      this.text = xmlNavigator.InnerXml;
    }
  }
}
