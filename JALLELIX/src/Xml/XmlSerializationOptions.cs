using System;

namespace JALLELIX.Xml
{
    /// <summary>XML serializationoptions.</summary>
    [Flags]
    public enum XmlSerializationOptions
    {
        /// <summary>No options.</summary>
        None = 0,
        /// <summary>Serialize complete element specific data.</summary>
        Complete = 1,
        /// <summary>Serialize only minimally required element specific data.</summary>
        Minimal = 2,
        /// <summary>Avoid writing XML declaration.</summary>
        OmitXmlDeclaration = 4,
        /// <summary>Format XML output.</summary>
        Format = 8,
        /// <summary>Default options use for an XML editor.</summary>
        EditorFormatting = Format|Complete|OmitXmlDeclaration,
        /// <summary>Format XML output (same as <see cref="Format"/>).</summary>
        Formatted = Format,
        /// <summary>Indent formatted XML output with spaces instead of tabs.</summary>
        ReplaceTab = 16
    }
}
