/*
 * A value-based task with a Name, built as an entry of ParameterCollection. Its element name
 * defaults to Parameter unless another is given.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class Parameter : ValueBasedTask {
    string name;

    public Parameter(Project project, string xmlNodeName) : 
      base(xmlNodeName, project) {
    }

    public Parameter(Project project) : base("Parameter", project) {
    }

    public string Name {
      get {
        return name;
      }
      set {
        this.name = value;
      }
    }

    protected override void XmlCompileCore(XmlWriter writer,
                                           XmlSerializationOptions options) {
      // Written before the base content, since XmlWriter accepts attributes only before an
      // element's child content.
      writer.WriteAttributeString("Name", this.name);

      base.XmlCompileCore(writer, options);
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator) {
      this.name = xmlNavigator.GetAttribute("Name", string.Empty);

      base.XmlParseCore(xmlNavigator);
    }
  }
}
