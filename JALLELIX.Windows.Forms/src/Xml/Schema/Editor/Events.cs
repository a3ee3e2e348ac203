using System;
using System.Windows.Forms;
using System.Xml.Schema;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
    /// <summary>
    /// Inform about the creation of the type editor control of an element.
    /// </summary>
    /// <param name="control">The first created editor control.</param>    
    public delegate void InitializeEditorHandler(Control control);
    /// <summary>
    /// Informs the editor about the type of an element.
    /// </summary>
    /// <param name="treeView">The tree view control where is stored the element.</param>
    /// <param name="element">The element to get the type.</param>
    /// <param name="type">The referenced type of the element.</param>
    public delegate void ResolveTypeHandler(ElementTree treeView, XmlSchemaElement element, out Element type);
    /// <summary>
    /// Modifies the type of editors supported by a node type.
    /// </summary>
    /// <param name="node">The node that is modified.</param>
    /// <param name="editor">The filtered editor type.</param>
    public delegate void FilterNodeEditorHandler(Element node, ref Type editor);
}
