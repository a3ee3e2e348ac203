/*
 * Registers a prefix and namespace URI on the scope's namespace manager, which other tasks pass to
 * their XPath selections. It must run before any task whose expressions use that prefix, and it
 * yields no value.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class RegisterNamespaceTask : ITask {
    string prefix;
    string uri;

    public string Prefix {
      get {
        return this.prefix;
      }
      set {
        this.prefix = value;
      }
    }

    public string Uri {
      get {
        return this.uri;
      }
      set {
        this.uri = value;
      }
    }

    object ITask.Execute(Scope scope) {
      if(scope == null) {
        throw new ArgumentNullException("scope");
      }

      scope.NamespaceManager.AddNamespace(this.prefix, this.uri);
      return null;
    }

    public void XmlParse(XPathNavigator xmlNavigator) {
      if(xmlNavigator == null) {
        throw new ArgumentNullException("xmlNavigator");
      }

      // A missing attribute reads as an empty string, and an empty prefix registers the default
      // namespace.
      this.prefix = xmlNavigator.GetAttribute("Prefix", string.Empty);
      this.uri = xmlNavigator.GetAttribute("Uri", string.Empty);
    }

    public void XmlCompile(XmlWriter writer,
                           XmlSerializationOptions options) {
      if(writer == null) {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("RegisterNamespace");
      writer.WriteAttributeString("Prefix", this.prefix);
      writer.WriteAttributeString("Uri", this.uri);
      writer.WriteEndElement();
    }
  }
}
