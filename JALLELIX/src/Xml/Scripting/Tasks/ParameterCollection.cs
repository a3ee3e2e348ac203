/*
 * Holds Parameter items whose names must be unique, building each child from XML with the
 * collection's project and allowing lookup by name. Names are compared with ordinal string
 * equality, so case matters.
 */
using JALLELIX.Xml.Scripting;

using System;
using System.Xml;
using System.Xml.XPath;

namespace JALLELIX.Xml.Scripting.Tasks {
  public class ParameterCollection : XmlCollection<Parameter> {
    Project project;

    public ParameterCollection(Project project, string xmlNodeName) : base(xmlNodeName) {
      this.project = project;
    }

    protected override Parameter CreateChildInstance(XPathNavigator xmlNavigator,
                                                     ref bool dismissParsing) {
      Parameter parameter = new Parameter(this.project);
      parameter.XmlParse(xmlNavigator);
      return parameter;
    }

    protected override void InsertItem(int index, Parameter item) {
      // Adding a parameter whose name is already present throws ArgumentException, and this
      // includes a second null name.
      if(IndexOf(item.Name) != -1) {
        throw new ArgumentException("Duplicate name " + item.Name);
      }
      base.InsertItem(index, item);
    }

    public int IndexOf(string parameterName) {
      for(int i = 0; i < this.Count; i++) {
        if(this[i].Name == parameterName) {
          return i;
        }
      }
      return -1;
    }

    public Parameter this[string parameterName] {
      get {
        int index = this.IndexOf(parameterName);
        if(index != -1) {
          return this[index];
        }
        return null;
      }
    }

    protected override void SetItem(int index, Parameter item) {
      int i = IndexOf(item.Name);
      // Replacing an item with one of the same name at the same index is allowed, but the same
      // name found at another index throws.
      if((i != -1) && (i != index)) {
        throw new ArgumentException("Duplicate name " + item.Name);
      }
      base.SetItem(index, item);
    }
  }
}
