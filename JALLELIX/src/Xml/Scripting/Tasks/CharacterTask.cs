using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  /// <summary>
  /// Produces one fixed separator character, or the element's own text for Custom.
  /// </summary>
  public sealed class CharacterTask : ITask {
    string custom;
    SpecialCharacters type;

    public string Custom {
      get {
        return this.custom;
      }
      set {
        this.custom = value;
      }
    }

    public SpecialCharacters Type {
      get {
        return this.type;
      }
      set {
        this.type = value;
      }
    }

    object ITask.Execute(Scope scope) {
      // A missing Type attribute parses to None, which is rejected when the task runs, not when it
      // is parsed.
      if(SpecialCharacters.None == this.type) {
        throw new ScriptingException(Strings.RequiredTypeAttributeMissing);
      }

      switch(this.type) {
        case SpecialCharacters.Comma:
          return ",";

        case SpecialCharacters.NewLine:
          return Environment.NewLine;

        case SpecialCharacters.SemiColon:
          return ";";

        case SpecialCharacters.Space:
          return " ";

        case SpecialCharacters.Tab:
          return "\t";

        case SpecialCharacters.VerticalBar:
          return "|";

        default:
          // Custom, and any value not listed, returns the element's text.
          return this.custom;
      }
    }

    /// <summary>
    /// Populates an object or structure from an XML serialised form.
    /// </summary>
    /// <param name="xmlNavigator">An <see cref="XPathNavigator"/> that is
    /// positioned at the node containing the serialised form of the
    /// implementer.</param>
    public void XmlParse(XPathNavigator xmlNavigator) {
      if(xmlNavigator == null) {
        throw new ArgumentNullException("xmlNavigator");
      }

      string type =
        xmlNavigator.GetAttribute("Type", string.Empty);

      if(!string.IsNullOrEmpty(type)) {
        this.type = (SpecialCharacters)Enum.Parse(typeof(SpecialCharacters), 
                                             type);
      }
      else {
        this.type = SpecialCharacters.None;
      }

      // The text is stored for every type but is only written back for Custom.
      this.custom = xmlNavigator.Value;
    }

    /// <summary>
    /// Converts an object or structure into an XML serialised form.
    /// </summary>
    /// <param name="writer">An <see cref="XmlWriter"/> stream to which the
    /// XML will be written.</param>
    public void XmlCompile(XmlWriter writer, XmlSerializationOptions options) {
      if(writer == null) {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("Character");
      writer.WriteAttributeString("Type", this.type.ToString());

      if(this.type == SpecialCharacters.Custom) {
        // Written as text, matching how it was read as plain Value, so characters such as & or < are
        // escaped.
        writer.WriteString(this.custom);
      }

      writer.WriteEndElement();
    }

    public enum SpecialCharacters {
      None,
      NewLine,
      Tab,
      Comma,
      SemiColon,
      VerticalBar,
      Space,
      Custom
    }
  }
}
