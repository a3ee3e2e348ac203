using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
    /// <summary>
    /// A schema that provides builtin types and schema.
    /// </summary>    
    public interface ITypeResolver
    {
        /// <summary>
        /// Resolves a reference to a type for an element.
        /// </summary>
        /// <param name="treeView">The tree view control where is stored the element.</param>
        /// <param name="element">The element to get the type.</param>
        /// <returns>The referenced type of the element.</returns>
        Element ResolveType(ElementTree treeView, XmlSchemaElement element);
    }
    /// <summary>
    /// Provides access to the <see cref="XmlSchemaObject"/> instance.
    /// </summary>
    public interface ISchemaObjectProvider
    {
        /// <summary>
        /// Gets the associated <see cref="XmlSchemaObject"/>.
        /// </summary>
        XmlSchemaObject SchemaElement { get; }
    }
    /// <summary>
    /// Exposes the child elements of a schema node so editors can walk the tree.
    /// </summary>
    public interface IElementCollection
    {
        /// <summary>
        /// Gets the child elements of this node.
        /// </summary>
        ElementCollection Elements { get; }
    }
}
